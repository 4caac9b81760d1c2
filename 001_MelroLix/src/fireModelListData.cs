using UnityEngine;

/// <summary>
/// The fire model list view: its left and right arrow buttons, whose colliders UpdateFireModelAnim
/// turns off while the model turns.
/// </summary>
public class fireModelListData : MonoBehaviour
{
    public GameObject LeftButtonObj;
    public GameObject RightButtonObj;
}
