/*
 * Death effects depend on isGroundEnemy. A flying robber spawns cash and wing particles and
 * reports a flying kill. A walking one spawns walker particles and reports a ground kill.
 */
using UnityEngine;

public class EnemyCash : BasicEnemy {
	
	public override void die() {
		if (!isGroundEnemy) {
			GameHelper.instance.spawnParticles(this, "enemies/02_particles/cashFlyingPart", 0, -30, 0, 4);
			GameHelper.instance.spawnParticles(this, "enemies/02_particles/wingsPart", 0, 0, 0, 125);
			MissionMaster2.Call("robbearFlyingKilled");
		} else {
			GameHelper.instance.spawnParticles(this, "enemies/02_particles/cashWalkerPart", 0, 30, 0, 4);
			MissionMaster2.Call("robbearGroundKilled");
		}
		base.die();
	}

	/// <summary>
	/// Hands this enemy to the main character's special mode after the base reward.
	/// </summary>
	protected override void GiveSpecial() {
		base.GiveSpecial();
		MainChar.instance.EnterSpecial(this);
	}
	
	/// <summary>
	/// Spawns the same particles as die but reports nothing to missions.
	/// </summary>
	public override void dieForNothing() {
		if (!isGroundEnemy) {
			GameHelper.instance.spawnParticles(this, "enemies/02_particles/cashFlyingPart", 0, -30, 0, 4);
			GameHelper.instance.spawnParticles(this, "enemies/02_particles/wingsPart", 0, 0, 0, 125);
		} else {
			GameHelper.instance.spawnParticles(this, "enemies/02_particles/cashWalkerPart", 0, 30, 0, 4);
		}
		base.dieForNothing();
	}
}
