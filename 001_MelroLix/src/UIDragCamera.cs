/*
 * Forwards press, drag and scroll events to a draggable camera, which is found in the parents when
 * none is assigned. With isFireUiView set, each press or release also tells that camera's
 * PlayMovieCamera to start or stop position updates.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Drag Camera")]
[ExecuteInEditMode]
public class UIDragCamera : MonoBehaviour
{
	public bool isFireUiView;
	public UIDraggableCamera draggableCamera;
	private PlayMovieCamera fireCamera;

	void Awake ()
	{
		if (draggableCamera == null)
			draggableCamera = NGUITools.FindInParents<UIDraggableCamera>(gameObject);
		if (isFireUiView) {
			fireCamera = draggableCamera.GetComponent<PlayMovieCamera> ();
		}
	}

	void OnPress (bool isPressed)
	{
		if (isFireUiView) {
			// Fetched here when Awake left it null.
			if (fireCamera == null) {
				fireCamera = draggableCamera.GetComponent<PlayMovieCamera> ();
			}
			fireCamera.SetIsUpdatePos (isPressed);
		}
		if (enabled && NGUITools.GetActive(gameObject) && draggableCamera != null)
			draggableCamera.Press(isPressed);
	}

	void OnDrag (Vector2 delta)
	{
		if (enabled && NGUITools.GetActive(gameObject) && draggableCamera != null)
			draggableCamera.Drag(delta);
	}

	void OnScroll (float delta)
	{
		if (enabled && NGUITools.GetActive(gameObject) && draggableCamera != null)
			draggableCamera.Scroll(delta);
	}
}
