using UnityEngine;

/// <summary>
/// The play window a Window can refer to; it holds nothing of its own here.
/// </summary>
public class UIPlayWindow : MonoBehaviour
{
}
