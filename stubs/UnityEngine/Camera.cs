// Stand-in for UnityEngine.Camera: viewport rect, projection, and the conversions between world
// and screen points computed from its transform (it looks along its +z) and projection.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public int cullingMask = -1;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras)
                {
                    if (c.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (GameObject go in Engine.AllObjects())
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled && go.activeInHierarchy)
                    {
                        list.Add(c);
                    }
                }
                return list.ToArray();
            }
        }

        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
        }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        public float aspect { get { return pixelRect.height == 0f ? 1f : pixelRect.width / pixelRect.height; } }

        /// <summary>Half the view's height at the given depth.</summary>
        float HalfHeight(float depth)
        {
            return orthographic ? orthographicSize : Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = HalfHeight(local.z);
            Rect px = pixelRect;
            float nx = halfH == 0f ? 0f : local.x / (halfH * aspect);
            float ny = halfH == 0f ? 0f : local.y / halfH;
            return new Vector3(px.x + (nx + 1f) * 0.5f * px.width, px.y + (ny + 1f) * 0.5f * px.height, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect px = pixelRect;
            float halfH = HalfHeight(position.z);
            float nx = px.width == 0f ? 0f : (position.x - px.x) / px.width * 2f - 1f;
            float ny = px.height == 0f ? 0f : (position.y - px.y) / px.height * 2f - 1f;
            Vector3 local = new Vector3(nx * halfH * aspect, ny * halfH, position.z);
            return transform.position + transform.rotation * local;
        }
    }

    public static class GeometryUtility
    {
        /// <summary>The six planes of the camera's view, normals pointing inwards.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            // Fixed near and far distances of 0.3 and 1000, Unity's default clip planes; Unity
            // uses the camera's own nearClipPlane and farClipPlane.
            float far = 1000f, near = 0.3f;
            Vector3[] c = new Vector3[8];
            int i = 0;
            foreach (float d in new float[] { near, far })
            {
                Rect px = camera.pixelRect;
                c[i++] = camera.ScreenToWorldPoint(new Vector3(px.xMin, px.yMin, d));
                c[i++] = camera.ScreenToWorldPoint(new Vector3(px.xMax, px.yMin, d));
                c[i++] = camera.ScreenToWorldPoint(new Vector3(px.xMax, px.yMax, d));
                c[i++] = camera.ScreenToWorldPoint(new Vector3(px.xMin, px.yMax, d));
            }
            Vector3 inside = (c[0] + c[6]) * 0.5f;
            // Planes come out as near, far, left, right, bottom, top, unlike Unity's order of
            // left, right, bottom, top, near, far.
            int[,] faces = { { 0, 1, 2 }, { 4, 5, 6 }, { 0, 3, 7 }, { 1, 2, 6 }, { 0, 1, 5 }, { 3, 2, 6 } };
            Plane[] planes = new Plane[6];
            for (int f = 0; f < 6; f++)
            {
                Vector3 a = c[faces[f, 0]], b = c[faces[f, 1]], e = c[faces[f, 2]];
                Vector3 n = Vector3.Cross(b - a, e - a).normalized;
                if (Vector3.Dot(n, inside - a) < 0f)
                {
                    n = -n;
                }
                planes[f] = new Plane(n, -Vector3.Dot(n, a));
            }
            return planes;
        }

        /// <summary>True unless the box lies wholly outside one of the planes.</summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (Plane p in planes)
            {
                Vector3 far = bounds.center + new Vector3(p.normal.x >= 0f ? bounds.extents.x : -bounds.extents.x,
                    p.normal.y >= 0f ? bounds.extents.y : -bounds.extents.y, p.normal.z >= 0f ? bounds.extents.z : -bounds.extents.z);
                if (p.GetDistanceToPoint(far) < 0f)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
