using UnityEngine;

public class VFXManager
{
	private static VFXManager instance;

	public static VFXManager GetInstance()
	{
		if (instance == null)
		{
			instance = new VFXManager();
		}
		return instance;
	}

	/// <summary>Starts the effect at the position and returns its particle system.</summary>
	public ParticleSystem PlayVFX(SkillVFX vfx, Vector3 position)
	{
		GameObject go = new GameObject(vfx.ToString());
		go.transform.position = position;
		ParticleSystem ps = go.AddComponent<ParticleSystem>();
		ps.Play();
		return ps;
	}
}
