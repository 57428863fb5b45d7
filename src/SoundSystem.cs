/*
 * Plays UI sounds through one AudioSource that Awake adds; Instance creates a new SoundSystem
 * object the first time it is read while none is set.
 */
using UnityEngine;

public class SoundSystem : MonoBehaviour
{
	private static SoundSystem instance;

	public static SoundSystem Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameObject("SoundSystem").AddComponent<SoundSystem>();
			}
			return instance;
		}
	}

	private AudioSource uiSource;

	void Awake()
	{
		uiSource = gameObject.AddComponent<AudioSource>();
	}

	/// <summary>Plays the UI sound effect once; its clip is Resources/Sound/{clip}.</summary>
	public void PlayUISFX(sfxClipName clip)
	{
		// The clip value's name is appended to "Sound/" to form the Resources path.
		uiSource.PlayOneShot(Resources.Load<AudioClip>("Sound/" + clip));
	}
}
