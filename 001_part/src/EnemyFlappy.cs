/*
 * Chooses the flappy effect before base setup. Its other members add nothing to the base
 * behaviour.
 */
using UnityEngine;

public class EnemyFlappy : BasicEnemy {
	
	protected override void Awake() {
		specialEffect = SpecialEnemyType.flappy;	// set before calling base.Awake()
		base.Awake();
	}
	
	public override void OnInstantiate() {
		base.OnInstantiate();
	}

	void OnPool() {
	}
}
