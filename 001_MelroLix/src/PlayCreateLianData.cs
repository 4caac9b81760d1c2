/*
 * Rotates this object about Z so it points from one UI transform toward another, then shows four
 * effect objects one after another. PlayEffectMovie computes the target angle, shows oneEffectobj
 * and starts the rotation. Update turns the object over rotateTime seconds, snaps it to the exact
 * angle, then steps playStage from 0 to 3, enabling twoEffectobj, threeEffectobj and fourEffectobj
 * after oneTime, twoTime and threeTime. CloseEffectEvent hides all four objects, zeros the
 * rotation and resets the state, so the next PlayEffectMovie starts turning from angle 0.
 */
using UnityEngine;

public class PlayCreateLianData : MonoBehaviour
{
    private Vector3 anglePos;
    public UIAnchor currCamera;
    private Vector3 eachAngle;
    public GameObject fourEffectobj;
    private bool isPlay;
    public bool isRight;
    private float oneTime = 0.5f;

    public GameObject oneEffectobj;
    private float rotateTime = 0.4f;
    private bool rotateStart;
    private float saveTime;
    public RoleInfoWindowData data;
    /// <summary>
    /// Counts 0 to 3 through the effect sequence; saveTime is the shared timer and is zeroed at the
    /// end of the rotation and at the end of each stage.
    /// </summary>
    private int playStage;
    private float threeTime = 0.5F;
    public GameObject threeEffectobj;
    public GameObject twoEffectobj;
    private Camera uicamera;
    private float twoTime = 0.5F;

    public void CloseEffectEvent()
    {
        this.playStage = 0;
        this.saveTime = 0f;
        this.rotateStart = false;
        this.isPlay = false;
        this.oneEffectobj.SetActive(false);
        this.twoEffectobj.SetActive(false);
        this.threeEffectobj.SetActive(false);
        this.fourEffectobj.SetActive(false);
        base.transform.eulerAngles = Vector3.zero;
    }

    public void PlayEffectMovie(Transform point, Transform tagetpoint)
    {
        // Nothing happens if either transform or data is null; the timings are copied from data on
        // every call.
        if (((point != null) && (tagetpoint != null)) && (this.data != null))
        {
            if (this.uicamera == null)
            {
                this.uicamera = this.currCamera.uiCamera;
            }
            this.oneTime = this.data.oneTime;
            this.twoTime = this.data.twoTime;
            this.threeTime = this.data.threeTime;
            this.rotateTime = this.data.rotateTime;
            if (this.oneEffectobj != null)
            {
                this.oneEffectobj.SetActive(true);
            }
            // A screen-space vector from point to tagetpoint, compared with point.right to give an
            // unsigned angle from 0 to 180.
            Vector3 direction = this.uicamera.WorldToScreenPoint(tagetpoint.position) - this.uicamera.WorldToScreenPoint(point.position);
            Vector3 right = point.right;
            float angle = Vector3.Angle(direction, right);
            // The base offset of 18 degrees grows to 24 when the target is more than 100 pixels
            // above or below; the left side negates it and uses a base of 0 instead of 180.
            float offsetAngle = 18f;
            int baseAngle;
            if (this.isRight)
            {
                if (direction.y > 100f)
                {
                    offsetAngle += offsetAngle / 3f;
                }
                else if (direction.y < -100f)
                {
                    offsetAngle += offsetAngle / 3f;
                }
                baseAngle = 180;
            }
            else
            {
                if (direction.y > 100f)
                {
                    offsetAngle = (offsetAngle + (offsetAngle / 3f)) * -1f;
                }
                else if (direction.y < -100f)
                {
                    offsetAngle = (offsetAngle + (offsetAngle / 3f)) * -1f;
                }
                else
                {
                    offsetAngle *= -1f;
                }
                baseAngle = 0;
            }
            // Example with isRight, point.right along screen x and direction (-200, 150): Angle
            // gives 143.13, y exceeds 100 so the offset is 24, the base is 180, and y > 0 yields
            // 143.13 - 180 + 24 = -12.87.
            if (direction.y > 0f)
            {
                angle = (angle - baseAngle) + offsetAngle;
            }
            else
            {
                angle = (baseAngle - angle) - offsetAngle;
            }
            this.anglePos = new Vector3(0f, 0f, angle);
            // Degrees per second, so that turning for rotateTime from zero covers the whole angle;
            // the snap in Update removes any overshoot from frame timing.
            this.eachAngle = new Vector3(0f, 0f, angle / this.rotateTime);
            this.rotateStart = true;
        }
    }

    private void Start()
    {
        this.uicamera = this.currCamera.uiCamera;
    }

    private void Update()
    {
        if (this.rotateStart)
        {
            this.saveTime += Time.deltaTime;
            // Adds this frame's share of the turn to the current local Z angle.
            base.transform.localRotation = Quaternion.Euler((this.eachAngle * Time.deltaTime) + base.transform.localRotation.eulerAngles);
            if (this.rotateTime < this.saveTime)
            {
                base.transform.eulerAngles = this.anglePos;
                this.rotateStart = false;
                this.saveTime = 0f;
                this.isPlay = true;
            }
        }
        else if (this.isPlay)
        {
            this.saveTime += Time.deltaTime;
            if (this.playStage == 0)
            {
                if (this.saveTime >= this.oneTime)
                {
                    if (this.twoEffectobj != null)
                    {
                        this.twoEffectobj.SetActive(true);
                    }
                    this.playStage = 1;
                    this.saveTime = 0f;
                }
            }
            else if (this.playStage == 1)
            {
                if (this.saveTime >= this.twoTime)
                {
                    if (this.threeEffectobj != null)
                    {
                        this.threeEffectobj.SetActive(true);
                    }
                    this.playStage = 2;
                    this.saveTime = 0f;
                }
            }
            else if ((this.playStage == 2) && (this.saveTime >= this.threeTime))
            {
                if (this.fourEffectobj != null)
                {
                    this.fourEffectobj.SetActive(true);
                }
                this.playStage = 3;
                this.saveTime = 0f;
                this.isPlay = false;
            }
        }
    }
}
