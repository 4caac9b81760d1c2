using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Simple script that makes it possible to enable / disable the specified components when
/// the toggle is activated. Useful if you want to, for example, highlight the text when the button is active.
/// Note that this script now supports multiple switching components (specify as many as you want). You can
/// switch multiple components at once for your toggled values.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Toggled Components")]
[RequireComponent(typeof(UIToggle))]
[ExecuteInEditMode]
public class UIToggledComponents : MonoBehaviour
{
	/// <summary>
	/// Legacy fields from the single-target setup; Awake moves target into one of the lists.
	/// </summary>
	public List<MonoBehaviour> activate;
	public List<MonoBehaviour> deactivate;
	[HideInInspector][SerializeField] MonoBehaviour target;
	[HideInInspector][SerializeField] bool inverse = false;

	void Awake ()
	{
		// Backwards-compatibility
		if (target != null)
		{
			// The old single target is migrated only when both lists are empty; otherwise the
			// lists take over and target is cleared.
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
		// While this script is disabled, toggle changes leave the components as they are.
		if (enabled)
		{
			for (int i = 0; i < activate.Count; ++i)
			{
				MonoBehaviour comp = activate[i];
				// UIToggle.current is only set while onChange is firing, so Toggle must be called
				// from that event.
				comp.enabled = UIToggle.current.value;
			}

			for (int i = 0; i < deactivate.Count; ++i)
			{
				MonoBehaviour comp = deactivate[i];
				comp.enabled = !UIToggle.current.value;
			}
		}
	}
}
