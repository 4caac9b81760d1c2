/*
 * On each LateUpdate, fits this camera's viewport to the screen rectangle between topLeft and
 * bottomRight as sourceCamera sees it, and sets orthographicSize to fullSize times that
 * rectangle's normalized height. Because of ExecuteInEditMode, it also runs in the editor.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Viewport Camera"), ExecuteInEditMode, RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
    public float fullSize = 1f;
    public Camera sourceCamera;
    public Transform topLeft;
    public Transform bottomRight;
    private Camera mCam;

    private void LateUpdate()
    {
        if (((this.topLeft != null) && (this.bottomRight != null)) && (this.sourceCamera != null))
        {
            Vector3 topLeftPoint = this.sourceCamera.WorldToScreenPoint(this.topLeft.position);
            Vector3 bottomRightPoint = this.sourceCamera.WorldToScreenPoint(this.bottomRight.position);
            // Example: on a 1000x800 screen with corners at (100,600) and (500,200), rect is (0.1,
            // 0.25, 0.4, 0.5) and size is 0.5 times fullSize.
            Rect rect = new Rect(topLeftPoint.x / Screen.width, bottomRightPoint.y / Screen.height, (bottomRightPoint.x - topLeftPoint.x) / Screen.width, (topLeftPoint.y - bottomRightPoint.y) / Screen.height);
            float size = this.fullSize * rect.height;
            if (rect != this.mCam.rect)
            {
                this.mCam.rect = rect;
            }
            if (this.mCam.orthographicSize != size)
            {
                this.mCam.orthographicSize = size;
            }
        }
    }

    private void Start()
    {
        this.mCam = base.camera;
        if (this.sourceCamera == null)
        {
            this.sourceCamera = Camera.main;
        }
    }
}
