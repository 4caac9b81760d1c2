using UnityEngine;

using System.Collections.Generic;
/// <summary>
/// 说明:
/// 
/// 类TouchPhase与Input在UI使用是冲突的, 
/// 为了使用两者在一起的用法， 
/// 特在此封装出来
/// 
/// </summary>
public struct TSTouch
{
    public Vector2 deltaPosition;
    //
    // 摘要:
    //     Amount of time that has passed since the last state change (Read Only).
    public float deltaTime;
    //
    // 摘要:
    //     The unique index for the touch (Read Only).
    public int fingerId;
    //
    // 摘要:
    //     Describes the phase of the touch. (Read Only)
    public TouchPhase phase;
    //
    // 摘要:
    //     The position of the touch (also mouse) on screen (Read Only).
    public Vector2 position;
    //
    // 摘要:
    //     Number of taps (Read Only).
    public int tapCount;

    /// <summary>
    /// This is always false from the constructor; nothing shown here sets it.
    /// </summary>
    public bool bUseInUI; 

    public TSTouch(Touch t)
    {
        deltaPosition = t.deltaPosition;
        deltaTime = t.deltaTime;
        fingerId = t.fingerId;
        phase = t.phase;
        position = t.position;
        tapCount = t.tapCount;
        bUseInUI = false;
    }

}

public class TInput : MonoBehaviour
{

    List<TSTouch> m_ltTouch = new List<TSTouch>();
    
    /// <summary>
    /// A new array is built on every read, so a caller in a loop should cache it instead of reading
    /// this repeatedly.
    /// </summary>
    public static TSTouch[] touches
    {
        get {             
            TSTouch[]  arrTouch = new TSTouch[Input.touches.Length];
            for (int i = 0; i < Input.touches.Length; i++)
            {
                arrTouch[i] = new TSTouch(Input.touches[i]);

            }

            return arrTouch;
        }
    }

    public static int touchCount
    {
        get {
            return Input.touchCount;
        }
    }
        
    protected static TInput m_iInstance = null;


    /// <summary>
    /// The first use creates a persistent "TSInput" object. A TInput placed in a scene instead does
    /// not set m_iInstance, so it does not become the instance.
    /// </summary>
    protected static TInput Instance
    {
        get
        {
            if (m_iInstance == null)
            {
                GameObject obj = new GameObject("TSInput");
                m_iInstance = obj.AddComponent<TInput>();
                DontDestroyOnLoad(obj);
            }
            return m_iInstance;
        }
    }

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}
