/*
 * A pogo variant with its own ground level and hopping. It keeps the Pogo's setup but replaces the
 * per-frame movement.
 */
using UnityEngine;

public class EnemyHotPepper : EnemyPogo {
	float groundLevel;

	protected override void Awake() {
		base.Awake();
		isGroundEnemy = true;
	}

	public override void init2(float percentOne) {
		isGroundEnemy = false;
		// This is captured before EnemyPogo.init2 raises the transform by 80.
		groundLevel = y;
		base.init2(percentOne);
	}

	public override void OnInstantiate() {
		isGroundEnemy = true;
		base.OnInstantiate();
	}

	// Takes the place of the Pogo's own ground, gravity and drift.
	protected override void myUpdate() {
		if (y <= groundLevel && vY <= 0) {
			vY = 0;
			y = groundLevel;
			x -= 5;
			if (!isGroundEnemy) {
				isGroundEnemy = true;
				// The flag lets each landing schedule only one jump. jump clears it again.
				pup.WaitToDo(jump, 5);
			}
		} else {
			vY -= 1;
			x += 3;
		}
	}

	void jump() {
		isGroundEnemy = false;
		// The hop speed falls between 20 and 26.
		vY = Random.value * 6 + 20;
	}
	
	void OnPool() {
		isGroundEnemy = true;
	}
}
