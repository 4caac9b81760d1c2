using UnityEngine;

/// <summary>
/// The change-personality view: its left and right arrow buttons, whose colliders
/// UpdateFireModelAnim turns off while the model turns.
/// </summary>
public class changePersonalityData : MonoBehaviour
{
    public GameObject LeftButtonObj;
    public GameObject RightButtonObj;
}
