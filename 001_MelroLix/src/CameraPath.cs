using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves the camera it sits on along a path of waypoint transforms.
/// </summary>
public class CameraPath : MonoBehaviour
{
    public enum Direction
    {
        Forward,
        Back,
    }

    [System.Serializable]
    public class AlphaObj
    {
    }

    public Vector3 cameraDir;
    public bool lookTest;

    public bool SetPath(List<Transform> path)
    {
        return false;
    }

    public bool StartMove(List<Transform> path, List<AlphaObj> alphaList, Direction direction)
    {
        return false;
    }

    public bool MoveForward()
    {
        return false;
    }

    public bool MoveBack()
    {
        return false;
    }
}
