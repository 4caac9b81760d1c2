using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the parameters of a clickable rich-text piece beside its UIButtonMessage, for the function
/// of that name.
/// </summary>
public class UIParameter : MonoBehaviour
{
    public string functionName;
    public List<string> parameter;
}
