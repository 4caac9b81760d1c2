using UnityEngine;

public class UVAni : MonoBehaviour
{
    //每帧更新的UV速度
    public float fUVMoveSpeedX = 2.0f;
    public float fUVMoveSpeedY = 2.0f;
    Vector2 offset = new Vector2();
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (renderer != null && renderer.material != null)
        {
            // Offset grows without bound each frame, so speed is in texture units per second, e.g.
            // 2.0 over 0.5 s adds 1.0.
            offset.x += Time.deltaTime * fUVMoveSpeedX;
            offset.y += Time.deltaTime * fUVMoveSpeedY;
            renderer.material.mainTextureOffset = offset;
        }
    }
}
