using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Simple script that can be used to toggle the active state of the specified objects when the parent checkbox is toggled.
/// Classic example: you have a description attached to a radio button.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Toggled Objects")]
public class UIToggledObjects : MonoBehaviour
{
	public List<GameObject> activate;
	public List<GameObject> deactivate;
	[SerializeField][HideInInspector] GameObject target;
	[HideInInspector][SerializeField] bool inverse = false;

	void Awake ()
	{
		// Backwards-compatibility
		if (target != null)
		{
			// The old target is migrated only when both lists are empty; otherwise it is dropped.
			if (activate.Count == 0 && deactivate.Count == 0)
			{
				if (inverse) deactivate.Add(target);
				else activate.Add(target);
			}
			else target = null;
		}

		UIToggle toggle = GetComponent<UIToggle>();
		EventDelegate.Add(toggle.onChange, Toggle);
	}

	public void Toggle ()
	{
		// Read from the toggle that raised onChange; it is only valid during that event.
		bool state = UIToggle.current.value;

		if (enabled)
		{
			for (int i = 0; i < activate.Count; ++i)
				Set(activate[i], state);

			for (int i = 0; i < deactivate.Count; ++i)
				Set(deactivate[i], !state);
		}
	}

	void Set (GameObject go, bool state)
	{
		// Null list entries are skipped.
		if (go != null) NGUITools.SetActive(go, state);
	}
}
