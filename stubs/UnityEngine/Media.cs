// Stand-in for the Unity engine's cameras, audio, particles and 2D colliders (UnityEngine): plain
// components that keep their settings and note in EngineRunner.Recorded what was asked of them.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// The first enabled camera in the scene (the game makes only the UI camera).
		public static Camera main
		{
			get
			{
				foreach (Object o in Loop.FindObjectsOfType(typeof(Camera)))
					if (((Camera)o).enabled) return (Camera)o;
				return null;
			}
		}

		// An orthographic camera of size 1 (NGUI's UI camera) over the whole screen.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float aspect = (float)Screen.width / Screen.height;
			return new Vector3((v.x / aspect + 1f) * 0.5f * Screen.width, (v.y + 1f) * 0.5f * Screen.height, v.z);
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip)
		{
			EngineRunner.Record("AudioSource.PlayOneShot " + (clip == null ? "null" : clip.name) + "@" + name);
		}
	}

	public enum ParticleSystemSimulationSpace
	{
		Local,
		World,
	}

	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
			public Color32 color;
		}

		public ParticleSystemSimulationSpace simulationSpace = ParticleSystemSimulationSpace.Local;
		public int maxParticles = 1000;
		public float startSize = 1f;
		bool m_Playing = true;
		Particle[] m_Particles = new Particle[0];

		public bool isPlaying { get { return m_Playing; } }

		public void Play()
		{
			m_Playing = true;
			EngineRunner.Record("ParticleSystem.Play@" + name);
		}

		public void Stop()
		{
			m_Playing = false;
			EngineRunner.Record("ParticleSystem.Stop@" + name);
		}

		public int GetParticles(Particle[] particles)
		{
			int n = Math.Min(particles.Length, m_Particles.Length);
			Array.Copy(m_Particles, particles, n);
			return n;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			m_Particles = new Particle[size];
			Array.Copy(particles, m_Particles, size);
		}
	}

	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
	}
}
