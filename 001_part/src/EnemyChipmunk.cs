/*
 * Spawns a mid explosion at offset (0, -30, -30) before the base death.
 */
using UnityEngine;

public class EnemyChipmunk : BasicEnemy {
	
	public override void die() {
		Puppet.instantiate("MainCharEffects/ExplosionMid", transform.position + new Vector3(0, -30, -30)).GetComponent<Explosion>().init2(1);
		base.die();
	}
}
