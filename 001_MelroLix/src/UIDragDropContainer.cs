using UnityEngine;

/// <summary>
/// If you want to be able to place items dragged and dropped elsewhere into this container, you want to use this script.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Drag and Drop Container")]
public class UIDragDropContainer : MonoBehaviour
{
	/// <summary>
	/// Reference to the transform that will hold items. This is useful if you already have a grid or a table component,
	/// and want to automatically reparent items to it after a drag and drop operation. If set to null, the container itself
	/// will be used as its container.
	/// </summary>

	public Transform reparentTarget;
}
