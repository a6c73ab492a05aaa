using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Puppet that handles particle systems. Particle Systems need grouping via ParticlePuppet to be pauseable.
/// </summary>
[Serializable]
public class ParticlePuppet : Puppet {

	ParticleSystem[] parts = new ParticleSystem[0];
	Dictionary<ParticleSystem, bool> isPausedDict = new Dictionary<ParticleSystem, bool> ();

	bool[] particlesWerePlaying;

	protected override void Awake () {
		base.Awake ();
		parts = GetComponentsInChildren<ParticleSystem> ();
		int count = parts.Length;
		while (count-- > 0) {
			isPausedDict [parts [count]] = false;
		}
		// OnEnable reads this array, so it must exist before the first OnEnable runs.
		particlesWerePlaying = new bool[parts.Length]; // Particle Awake calls OnEnable so to avoid firing particle system two we need this var
	}

	/// <summary>
	/// A newly spawned object marks every system as playing and restarts it from time zero.
	/// </summary>
	void OnInstantiate () {
		int count = particlesWerePlaying.Length;
		while (count-- > 0) {
			particlesWerePlaying [count] = true;
		}

		// play them all
		play ();

		timeTo0 ();
	}

	void timeTo0 () {
		int count = parts.Length;
		while (count-- > 0) {
			parts [count].time = 0;
		}
	}

	void play () {
		int count = parts.Length;
		while (count-- > 0) {
			parts [count].Play ();
			isPausedDict [parts [count]] = false;
		}
	}

	void OnPool () {

		// clear all the particles, because they will flicker when the pooled particle appears where it was last pooled.
		int count = parts.Length;
		while (count-- > 0) {
			parts [count].Clear ();
		}
	}

	public void Stop (ParticleSystem toPause) {
		isPausedDict [toPause] = true;
		toPause.Stop ();
	}

	/// <summary>
	/// Recording the paused state lets OnEnable keep this system stopped after it is resumed.
	/// </summary>
	public void PlayOne (ParticleSystem toPlay) { // needed to distinguish from the other play
		isPausedDict [toPlay] = false;
		toPlay.Play ();
	}

	/// <summary>
	/// The playing state is saved before pausing, so OnEnable resumes only systems that were
	/// running.
	/// </summary>
	protected override void OnDisable () {
		int count = parts.Length;
		while (count-- > 0) {
			particlesWerePlaying [count] = parts [count].isPlaying;
			parts [count].Pause ();
		}
		base.OnDisable ();
	}

	protected override void OnEnable () {
		int count = parts.Length;
		while (count-- > 0) {
			if (particlesWerePlaying [count]) {
				ParticleSystem part = parts [count];
				part.Play ();
				// A system stopped through Stop is played and then stopped again, which keeps its
				// stopped state after a resume.
				if (isPausedDict [part])
					part.Stop ();
			}
		}
		base.OnEnable ();
	}
}
