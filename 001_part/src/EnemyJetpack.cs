/*
 * Spawns firework particles at the same offset before either base death.
 */
using UnityEngine;

public class EnemyJetpack : BasicEnemy {
	
	public override void die() {
		GameHelper.instance.spawnParticles(this, "enemies/02_particles/FireworkMonkeyPart", 0, 30, -25, 4);
		base.die();
	}

	public override void dieForNothing() {
		GameHelper.instance.spawnParticles(this, "enemies/02_particles/FireworkMonkeyPart", 0, 30, -25, 4);
		base.dieForNothing();
	}
}
