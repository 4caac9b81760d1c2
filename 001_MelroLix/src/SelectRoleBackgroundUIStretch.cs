using UnityEngine;

/// <summary>
/// UI适配
/// </summary>
public class SelectRoleBackgroundUIStretch : MonoBehaviour
{
    public Camera uiCamera;

    void Awake()
    {

        if (this.uiCamera != null)
        {
            Vector3 s = Vector3.one;
            // Scales the object so that 2 units cover the screen height. For example, on a
            // 1080-pixel-high screen with a full-screen camera, t is 2/1080 and the scale becomes
            // about (3.56, 2, 1) for a 1920-wide screen.
            float t = 2.0f / Screen.height;
            Rect r = this.uiCamera.pixelRect;
            s.x = r.width * t;
            s.y = r.height * t;
            if (this.transform.localScale != s)
            {
                this.transform.localScale = s;
            }
        }
    }
}
