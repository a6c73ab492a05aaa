using UnityEngine;

/// <summary>
/// Only sets the drill special; all movement is inherited.
/// </summary>
public class EnemyDrill : BasicEnemy {
	
	protected override void Awake() {
		specialEffect = SpecialEnemyType.drill;	// set before calling base.Awake()
		base.Awake();
	}

}
