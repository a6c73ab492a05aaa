/*
 * Keeps this balloon pinned to the BasicEnemy it hangs from until that enemy dies. Then the
 * balloon leaves the enemy, takes over its speed and drifts away under a decaying update.
 * Enabling, disabling and pooling move it between the enemy and the enemy's parent.
 */
using UnityEngine;

public class EnemyBalloon : BasicEnemy {
	BasicEnemy wielder;
	Vector3 startingPos;

	protected override void Awake() {
		// The parent must hold a BasicEnemy when Awake runs. The offset is read before base setup
		// runs.
		wielder = transform.parent.GetComponent<BasicEnemy>();
		startingPos = transform.localPosition;
		base.Awake();
		pup.SetUpdate(update, "mainUpdate");
	}

	public override void update() {
		if (wielder.isDead) {
			vX = wielder.vX;
			transform.parent = wielder.transform.parent;
			transform.position += new Vector3(-vX, 0, 0);
			// Swapping the update makes this branch run only once. Later frames go to
			// updateWielderDead.
			pup.SetUpdate(updateWielderDead, "mainUpdate");
			base.update();
		} else {
			transform.position = wielder.transform.position + startingPos;
		}
	}

	void updateWielderDead() {
		// Speed decays by 10% per frame, for example 20, then 18, then 16.2.
		vX *= 0.9f;
		base.update();
	}

	void OnEnable() {
		if (!wielder.isDead) {
			transform.parent = wielder.transform.parent;
			transform.position = startingPos;
		}
	}

	void OnPool() {
		transform.parent = wielder.transform;
	}

	void OnDisable() {
		if (!wielder.isDead) {
			transform.parent = wielder.transform;
		}
	}
}
