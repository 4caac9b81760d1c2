/*
 * Animates two blink values on the renderer's shared material, so every renderer using that
 * material changes with it. ShaderMove toggles between closed (all three properties zero) and
 * open, PlayEffect always opens, and ResetShader closes either animated or at once. Each of the
 * three calls Start to refetch the material and reset the clock. Update then interpolates from
 * m_VStartPos to the targets over one second and passes the stored callback whether both values
 * ended at zero.
 */
using UnityEngine;


public class ShearShader : MonoBehaviour
{
    public delegate void PlayOverCallBack(bool isClosed);
    public float _BlinkLeftValue;
    public float _BlinkRightValue;
    public float _OffsetAmount;
    private Material mat;

    private bool isBlinking = false;

    private float time = 0;

    public int index = 0;

    private Vector3 m_VShearShaderPos;
    private Vector2 m_VStartPos;

    private PlayOverCallBack _playOverCallBack = null;

    void Start()
    {
        //Renderer的sharedMaterial返回一个材质（而非其拷贝），在编辑器模式非播放模式下会自动设置为材质的主材质（出现的紫色材质不存在sharedMaterial的情况下）。
        //比起renderer的material，sharedMaterial属性，在此使用可以避免shader上赋值的丢失问题。
        mat = renderer.sharedMaterial;
        time = 0;
    }

    void Update()
    {
        if (isBlinking) ChangeShaderBlinkValue();
    }

    void ChangeShaderBlinkValue()
    {
        if (mat == null)
        {
            return;
        }
        time += Time.deltaTime;
        // Lerp clamps time to 1, so both values settle on their targets about one second after the
        // restart.
        float rightValue = Mathf.Lerp(m_VStartPos.y, m_VShearShaderPos.x, time);
        float leftValue = Mathf.Lerp(m_VStartPos.x, m_VShearShaderPos.y, time);
        mat.SetFloat("_BlinkLeftValue", leftValue);
        mat.SetFloat("_BlinkRightValue", rightValue);
        if (time > 1)
        {
            isBlinking = false;
            if (_playOverCallBack != null)
            {
                // Once time is past 1, the lerp returns its endpoints exactly, so closing to a
                // zero target gives true here.
                bool isClosed = (leftValue == 0 && rightValue == 0);
                _playOverCallBack(isClosed);
            }
        }
    }

    public void ShaderMove()
    {
        isBlinking = true;
        Start();
        // All three properties at zero count as closed, so the call opens to the entry for the
        // index field; otherwise it animates from the current values back to zero.
        if (mat.GetFloat("_BlinkLeftValue") == 0 && mat.GetFloat("_BlinkRightValue") == 0 && mat.GetFloat("_OffsetAmount") == 0)
        {
            m_VShearShaderPos = GetShearShaderPos(index);
            m_VStartPos = Vector2.zero;
            mat.SetFloat("_OffsetAmount", m_VShearShaderPos.z);
        }
        else
        {
            m_VStartPos.x = mat.GetFloat("_BlinkLeftValue");
            m_VStartPos.y = mat.GetFloat("_BlinkRightValue");
            m_VShearShaderPos = Vector3.zero;
        }
    }


    /// <param name="playOverCallBack">动画播放完成的回调方法</param>
    public void PlayEffect(int index, PlayOverCallBack playOverCallBack)
    {
        // The index parameter shadows the field, which stays unchanged; the offset is set at once
        // while both blink values animate up from zero.
        _playOverCallBack = playOverCallBack;
        Start();
        isBlinking = true;
        m_VStartPos = Vector2.zero;
        m_VShearShaderPos = GetShearShaderPos(index);
        mat.SetFloat("_OffsetAmount", m_VShearShaderPos.z);
    }

    public void ResetShader(bool playAnimation = false, PlayOverCallBack playOverCallBack = null)
    {
        Start();
        // With true, it animates from the current values to zero and reports through the new
        // callback. With false, it stops any animation and zeroes all three properties at once,
        // keeping the stored callback.
        if (playAnimation)
        {
            _playOverCallBack = playOverCallBack;
            isBlinking = true;
            m_VShearShaderPos = Vector3.zero;
            m_VStartPos.x = mat.GetFloat("_BlinkLeftValue");
            m_VStartPos.y = mat.GetFloat("_BlinkRightValue");
        }
        else if (mat != null)
        {
            isBlinking = false;
            m_VStartPos = Vector2.zero;
            mat.SetFloat("_BlinkLeftValue", 0);
            mat.SetFloat("_BlinkRightValue", 0);
            mat.SetFloat("_OffsetAmount", 0);
        }
    }

    Vector3 GetShearShaderPos(int index)
    {
        Vector3 _VReturnValue = Vector3.zero;
        // Entries 0 to 11 give x as the final right value, y as the final left value and z as the
        // offset, so index 1 ends right at 0.06 and left at 0.51 with offset -0.25. Any other
        // index falls back to entry 0.
        switch (index)
        {
            case 0: //显示右侧背景图 - 图片不好
                _VReturnValue.Set(0, 0.57f, -0.31f);
                break;
            case 1: //底部 ok
                _VReturnValue.Set(0.06f, 0.51f, -0.25f);
                break;
            case 2://右下 ～ 
                _VReturnValue.Set(0.125f, 0.445f, -0.19f);
                break;
            case 3://左侧 ok
                _VReturnValue.Set(0.19f, 0.38f, -0.13f);
                break;
            case 4:// 左 -左下
                _VReturnValue.Set(0.255f, 0.315f, -0.065f);
                break;
            case 5:// 左下
                _VReturnValue.Set(0.32f, 0.255f, 0.0f);
                break;
            case 6:
                _VReturnValue.Set(0.38f, 0.19f, 0.065f);
                break;
            case 7://左下
                _VReturnValue.Set(0.44f, 0.125f, 0.13f);
                break;
            case 8:
                _VReturnValue.Set(0.505f, 0.065f, 0.19f);
                break;
            case 9:
                _VReturnValue.Set(0.57f, 0f, 0.255f);
                break;
            case 10:
                _VReturnValue.Set(0.63f, -0.065f, 0.315f);
                break;
            case 11:
                _VReturnValue.Set(0.695f, -0.125f, 0.38f);
                break;
            default:
                _VReturnValue.Set(0, 0.57f, -0.31f);
                break;
        }

        return _VReturnValue;
    }

    public void setMaskTexture(Texture2D tex)
    {
        try
        {
            // Refetches the material so a mask texture can be set before Start has run.
            mat = renderer.sharedMaterial;
            mat.SetTexture("_Alpha", tex);

        }
        catch (System.Exception ex)
        {
            string ss = ex.ToString();
        }
    }
}
