/*
 * After each frame's updates, turns the object to the main camera's yaw while keeping its own
 * pitch and roll.
 */
using UnityEngine;

public class TBillBoard : MonoBehaviour
{
    void LateUpdate()
    {
        if (Camera.main == null)
        {
            return;
        }

        //只绕Y轴旋转
        Vector3 euler = transform.eulerAngles;
        euler.y = Camera.main.transform.rotation.eulerAngles.y;
        transform.eulerAngles = euler;
    }
}
