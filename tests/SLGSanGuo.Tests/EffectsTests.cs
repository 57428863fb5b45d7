/*
 * Steps two effect components frame by frame through EngineRunner, each test resetting the engine
 * and building its own objects. The eye test samples the sprite's alpha on each of 300 frames and
 * measures the open and closed runs from that list. The particle test nests a world-space particle
 * system under a soft-clipped panel, moves things between frames, and after each step checks
 * particle positions, alpha and whether the system plays.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EffectsTests
{
	[Fact]
	public void EyeStaysOpenThenBlinksLongerTheFirstTime()
	{
		EngineRunner.Reset();
		EyeAnimation eye = new GameObject("Eye").AddComponent<EyeAnimation>();
		List<float> alphas = new List<float>();
		for (int i = 0; i < 300; i++)
		{
			EngineRunner.Frame();
			alphas.Add(eye.eyeSprite.alpha);
		}
		// Frame i ends at (i + 1) / 30 s; the timer passes 2 s on frame 60.
		Assert.All(alphas.GetRange(0, 60), a => Assert.Equal(0f, a));
		Assert.Equal(1f, alphas[60]);
		// The first closed run is counted from frame 60, where the eye first opens.
		int firstClose = alphas.FindIndex(60, a => a == 0f) - 60;
		Assert.InRange(firstClose, 9, 10);    // 0.3 s closed
		int open = alphas.FindIndex(60 + firstClose, a => a == 1f) - (60 + firstClose);
		// (open + 1) / 30 is integer division, turning the open run in frames into whole seconds.
		// Allowing open % 30 to be 0 or 1 leaves one frame for rounding.
		Assert.Contains((open + 1) / 30, new[] { 2, 3, 4, 5 });    // a whole 2 to 5 s open
		Assert.InRange(open % 30, 0, 1);
		int secondClose = alphas.FindIndex(60 + firstClose + open, a => a == 0f) - (60 + firstClose + open);
		Assert.InRange(secondClose, 4, 5);    // 0.15 s after the first time
	}

	[Fact]
	public void ParticlesFollowTheParentClipToThePanelAndStopOffScreen()
	{
		EngineRunner.Reset();
		new GameObject("Camera").AddComponent<Camera>();
		GameObject panelObject = new GameObject("Panel");
		UIPanel panel = panelObject.AddComponent<UIPanel>();
		// The clip region has its centre at the panel and width and height 2, so x from -1 to 1 is
		// inside.
		panel.clipping = UIDrawCall.Clipping.SoftClip;
		panel.baseClipRegion = new Vector4(0f, 0f, 2f, 2f);
		GameObject parent = new GameObject("Parent");
		parent.transform.parent = panelObject.transform;
		GameObject go = new GameObject("Particles");
		go.transform.parent = parent.transform;
		ParticleSystem ps = go.AddComponent<ParticleSystem>();
		ps.simulationSpace = ParticleSystemSimulationSpace.World;
		ParticleSystem.Particle[] particles = new ParticleSystem.Particle[2];
		particles[0].position = new Vector3(0f, 0f, 0f);
		particles[1].position = new Vector3(0.9f, 0f, 0f);
		particles[0].color = particles[1].color = new Color32(255, 255, 255, 255);
		ps.SetParticles(particles, 2);
		ParticleToParentSpace follow = go.AddComponent<ParticleToParentSpace>();
		follow.enableOptimize = true;
		EngineRunner.Frame();

		// Moving the parent by 0.5 moves both world-space particles with it: 0 to 0.5 and 0.9 to
		// 1.4, the second past the clip edge at 1.
		parent.transform.position = new Vector3(0.5f, 0f, 0f);
		EngineRunner.Frame();
		ParticleSystem.Particle[] now = new ParticleSystem.Particle[2];
		Assert.Equal(2, ps.GetParticles(now));
		Assert.Equal(0.5f, now[0].position.x, 3);
		Assert.Equal(1.4f, now[1].position.x, 3);
		Assert.Equal(255, now[0].color.a);    // inside the panel's corners
		Assert.Equal(0, now[1].color.a);      // outside: transparent
		Assert.True(ps.isPlaying);

		// With enableOptimize on, the detached system at x = 100 is off screen and stops. Back at
		// the origin it plays again.
		go.transform.parent = null;
		go.transform.position = new Vector3(100f, 0f, 0f);
		EngineRunner.Frame();
		Assert.False(ps.isPlaying);
		go.transform.position = Vector3.zero;
		EngineRunner.Frame();
		Assert.True(ps.isPlaying);

		// Under no soft-clipped panel nothing is clipped.
		GameObject loose = new GameObject("Loose");
		loose.transform.parent = new GameObject("Root").transform;
		ParticleSystem free = loose.AddComponent<ParticleSystem>();
		free.simulationSpace = ParticleSystemSimulationSpace.World;
		// The reused array places one particle at x = 5, which would lie outside a 2-wide panel,
		// yet it keeps full alpha.
		particles[0].position = new Vector3(5f, 0f, 0f);
		free.SetParticles(particles, 1);
		loose.AddComponent<ParticleToParentSpace>();
		EngineRunner.Frame();
		Assert.Equal(1, free.GetParticles(now));
		Assert.Equal(255, now[0].color.a);
	}
}
