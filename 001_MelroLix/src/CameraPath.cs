using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves the camera it sits on along a path of waypoint transforms.
/// A move puts the camera on the first waypoint of its direction, then runs one leg after another
/// to the next waypoint, position and rotation together, legTime seconds a leg, in Update.
/// </summary>
public class CameraPath : MonoBehaviour
{
    public enum Direction
    {
        Forward,
        Back,
    }

    /// <summary>
    /// An object faded while the camera moves; nothing here reads a member of it.
    /// </summary>
    [System.Serializable]
    public class AlphaObj
    {
    }

    /// <summary>
    /// The camera's offset from a realm node: camera nodes sit at node minus cameraDir.
    /// </summary>
    public Vector3 cameraDir;

    /// <summary>
    /// While set, the camera keeps looking along cameraDir.
    /// </summary>
    public bool lookTest;

    private float legTime = 1f;
    private List<Transform> mPath;
    private List<Transform> mRoute;
    private int mLeg;
    private float mElapsed;

    /// <summary>
    /// Keeps the path for MoveForward and MoveBack; says whether it holds a node.
    /// </summary>
    public bool SetPath(List<Transform> path)
    {
        mPath = path;
        return HasNode(path);
    }

    /// <summary>
    /// Keeps the path and starts moving along it in the direction. A path without a node is
    /// refused and the kept path stays.
    /// </summary>
    public bool StartMove(List<Transform> path, List<AlphaObj> alphaList, Direction direction)
    {
        if (!HasNode(path))
        {
            return false;
        }
        mPath = path;
        return Begin(direction);
    }

    public bool MoveForward()
    {
        return Begin(Direction.Forward);
    }

    public bool MoveBack()
    {
        return Begin(Direction.Back);
    }

    private static bool HasNode(List<Transform> path)
    {
        if (path != null)
        {
            foreach (Transform t in path)
            {
                if (t != null)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private bool Begin(Direction direction)
    {
        if (!HasNode(mPath))
        {
            return false;
        }
        mRoute = new List<Transform>();
        foreach (Transform t in mPath)
        {
            if (t != null)
            {
                mRoute.Add(t);
            }
        }
        if (direction == Direction.Back)
        {
            mRoute.Reverse();
        }
        mLeg = 0;
        mElapsed = 0f;
        transform.position = mRoute[0].position;
        transform.rotation = mRoute[0].rotation;
        if (mRoute.Count == 1)
        {
            mRoute = null;
        }
        return true;
    }

    void Update()
    {
        if (mRoute != null)
        {
            mElapsed += Time.deltaTime;
            while (mElapsed >= legTime && mLeg < mRoute.Count - 1)
            {
                mElapsed -= legTime;
                mLeg++;
            }
            if (mLeg >= mRoute.Count - 1)
            {
                Transform last = mRoute[mRoute.Count - 1];
                transform.position = last.position;
                transform.rotation = last.rotation;
                mRoute = null;
            }
            else
            {
                Transform from = mRoute[mLeg];
                Transform to = mRoute[mLeg + 1];
                float t = mElapsed / legTime;
                transform.position = Vector3.Lerp(from.position, to.position, t);
                transform.rotation = Quaternion.Slerp(from.rotation, to.rotation, t);
            }
        }
        if (lookTest && cameraDir != Vector3.zero)
        {
            transform.rotation = Quaternion.LookRotation(cameraDir);
        }
    }
}
