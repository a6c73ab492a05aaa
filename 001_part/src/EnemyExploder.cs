/*
 * Overrides the explosion. It plays a bomb sound, spawns a big explosion, reports a flying or
 * ground kill, and throws debris whose last argument grows with GummyStats. Air explosives also
 * shed wings, offset by side.
 */
using UnityEngine;

public class EnemyExploder : BasicEnemy {
	
	protected override void Awake() {
		base.Awake();
	}
	
	public override void OnInstantiate() {
		base.OnInstantiate();
	}
	
	protected override void explode(bool OnDoor = false) {
		AudioController.Play("BB3_SFX_Bomb_Squash");
		Puppet.instantiate("MainCharEffects/ExplosionBig", transform.position + new Vector3(0, 0, -30)).GetComponent<Explosion>().init2(1);
		if (!isGroundEnemy) {
			MissionMaster2.Call("jellyRogerFlyingKilled");
			GameHelper.instance.spawnParticles(this, "enemies/02_particles/explosiveFlyingPart", 0, -30, -9, 32 + GummyStats.airExplosiveVertical);
		} else {
			MissionMaster2.Call("jellyRogerKilled");
			GameHelper.instance.spawnParticles(this, "enemies/02_particles/explosiveWalkerPart", 0, 30, -9, 26 + GummyStats.explosiveVertical);
		}
		if (specialEffect == SpecialEnemyType.airExplosive) {
			// Wings are offset -20 on a door and 25 otherwise. The same value fills both offsets
			// passed.
			float xDiff = OnDoor ? -20 : 25;
			GameHelper.instance.spawnParticles(this, "enemies/02_particles/wingsPart", xDiff, 0, xDiff, 125);
		}
		base.explode(OnDoor);
	}
}
