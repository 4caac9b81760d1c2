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
            Vector3 scale = Vector3.one;
            // Scales the object so that 2 units cover the screen height. For example, on a
            // 1080-pixel-high screen with a full-screen camera, unitsPerPixel is 2/1080 and the scale
            // becomes about (3.56, 2, 1) for a 1920-wide screen.
            float unitsPerPixel = 2.0f / Screen.height;
            Rect rect = this.uiCamera.pixelRect;
            scale.x = rect.width * unitsPerPixel;
            scale.y = rect.height * unitsPerPixel;
            if (this.transform.localScale != scale)
            {
                this.transform.localScale = scale;
            }
        }
    }
}
