/*
 * Forces a 0.9 scale three times: after base Awake, on instantiate, and again once a delay of 1
 * has passed.
 */
using UnityEngine;

public class EnemyBianca : BasicEnemy {

	protected override void Awake() {
		base.Awake();
		transform.localScale = new Vector3(0.9f, 0.9f, 1);
		
	}
	
	public override void OnInstantiate() {
		base.OnInstantiate();
		transform.localScale = new Vector3(0.9f, 0.9f, 1);
		pup.WaitToDo(NewScale, 1, "WaitTillParticlesWizStart");
	}
	void NewScale() {
		transform.localScale = new Vector3(0.9f, 0.9f, 1);
	}
	
	void OnPool() {
	}
}
