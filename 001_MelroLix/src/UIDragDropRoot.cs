using UnityEngine;

/// <summary>
/// If you want to be able to drag objects across different containers, all these containers must be parented to a drag and drop root.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Drag and Drop Root")]
public class UIDragDropRoot : MonoBehaviour
{
	/// <summary>
	/// Drag and drop root object is used to parent the items being dragged, ensuring they are rendered on top of everything else.
	/// </summary>

	static public Transform root;

	void OnEnable () { root = transform; }
	/// <summary>
	/// Only clear the shared root if it still points here, so disabling an older root leaves a
	/// newer one set.
	/// </summary>
	void OnDisable () { if (root == transform) root = null; }
}
