using UnityEngine;

using MelroLix.ARpg.Engine;

/// <summary>
/// This is a basic script that can be used to play a sound.
/// </summary>

[AddComponentMenu("NGUI/Interaction/UIWindowPlaySound")]
public class UIWindowPlaySound : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		Custom,
		OnStart,
	}

	public int id;
	[Range(0f, 1f)]
	public float volume = 1f;
	[Range(0f, 2f)]
	public float pitch = 1f;
	public Trigger trigger = Trigger.OnClick;

	bool mIsOver;
	int count;
	public bool loop;

	void Start ()
	{
		if (trigger == Trigger.OnStart)
		{
			// Plays the sound
			LoadSound();
		}
	}

	void OnHover (bool isOver)
	{
		if (trigger == Trigger.OnMouseOver)
		{
			// A repeated hover state is ignored, so the sound plays once per entry.
			if (mIsOver == isOver) return;
			mIsOver = isOver;
		}

		if (enabled)
		{
			if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))
			{
				// Plays the sound
				LoadSound();
			}
		}
	}

	void OnPress (bool isPressed)
	{
		if (trigger == Trigger.OnPress)
		{
			// mIsOver is reused here to hold the press state, so a repeated press state is
			// ignored.
			if (mIsOver == isPressed) return;
			mIsOver = isPressed;
		}

		if (enabled)
		{
			if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))
			{
				// Plays the sound
				LoadSound();
			}
		}
	}

	void OnClick ()
	{
		if (enabled && trigger == Trigger.OnClick)
		{
			// Plays the sound
			LoadSound();
		}
	}

	void OnSelect (bool isSelected)
	{
		if (enabled)
		{
			// Selection counts as hover only for controller input; deselection always goes through
			// as hover-out.
			if (!isSelected || UICamera.currentScheme == UICamera.ControlScheme.Controller)
				OnHover(isSelected);
		}
	}

	/// <summary>
	/// Play the audio clip.
	/// </summary>

	public void Play ()
	{
		// Plays the sound
		LoadSound();
	}

	void SoundPlayLoop ()
	{
	}

	/// <summary>
	/// Load the sound with the specified id and play it once it is loaded.
	/// </summary>

	public void LoadSound ()
	{
		// A negative id means no sound.
		if (id < 0)
			{
				return;
			}

		if(GlobeBriage.GetInst().SetWindowManager_musicEffect())
			{
				return;
			}
		// Counts load requests so OnDestroy can release the asset once per request.
		count++;

		string url = GlobeBriage.GetInst().GetSoundInfoName(id);

		if (url != null)
		{
			GlobeBriage.GetInst().LoadAsset(url, OnLoadOver);
		}
	}

	void OnLoadOver (string path, Object obj, object parameter, bool isPoolRes)
	{
		if (obj == null)
			{
				return;
			}

		AudioClip clip = obj as AudioClip;

		if (clip != null)
		{
			AudioListener audioListen = GlobeBriage.GetInst().GetCachAudioListen().GetComponent<AudioListener>();
			if (audioListen != null)
			{
				// The clip plays on the cached listener's object, not on this one.
				NGUITools.PlaySound(audioListen, clip, volume, pitch, loop);
			}

		}
	}

	void OnDestroy ()
	{
		if (count <= 0)
			return;

		string url = GlobeBriage.GetInst().GetSoundInfoName(id);

		if (url == null)
			{
				return;
			}

		// One UnLoadAsset per counted LoadAsset call.
		for (int i = 0; i < count; i++)
		{
			GlobeBriage.GetInst().UnLoadAsset(url, OnLoadOver);
		}

		count = 0;
	}
}
