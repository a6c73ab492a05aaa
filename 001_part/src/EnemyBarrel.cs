/*
 * Spawns a mid explosion at offset (0, -30, -30) on death, then dies normally.
 */
using UnityEngine;

public class EnemyBarrel : BasicEnemy {
	public override void die() {
		Puppet.instantiate("MainCharEffects/ExplosionMid", transform.position + new Vector3(0, -30, -30)).GetComponent<Explosion>().init2(1);
		base.die();
	}

	protected override void Awake() {
		// The barrel2 effect is chosen before base setup runs.
		specialEffect = SpecialEnemyType.barrel2;
		base.Awake();
	}
}
