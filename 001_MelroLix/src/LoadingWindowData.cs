using UnityEngine;

/// <summary>
/// The loading tips view that GameLoader shows while it boots: the tip label, and the background
/// that a tap on retries a failed request.
/// </summary>
public class LoadingWindowData : MonoBehaviour
{
    public UILabel tips;
    public GameObject GameBg;
}
