using System;
using UnityEngine;

/// <summary>
/// Tells when its object turns active or inactive, and when it is destroyed.
/// </summary>
public class ParticleActiveListener : MonoBehaviour
{
	public Action<bool> Event_ActiveState_Changed;
	public Action Event_Destroyed;

	void OnEnable()
	{
		if (Event_ActiveState_Changed != null)
		{
			Event_ActiveState_Changed(true);
		}
	}

	void OnDisable()
	{
		if (Event_ActiveState_Changed != null)
		{
			Event_ActiveState_Changed(false);
		}
	}

	void OnDestroy()
	{
		if (Event_Destroyed != null)
		{
			Event_Destroyed();
		}
	}
}
