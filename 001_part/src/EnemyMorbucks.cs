/*
 * A hopping enemy. init2 lifts it 80 units and sets its ground level. myUpdate steps it back 5 and
 * jumps again on every landing, and otherwise applies gravity and drifts forward 3.
 */
using UnityEngine;

public class EnemyMorbucks : BasicEnemy {
	public float groundLevelModif = 20;
	float groundLevel;
	tk2dSprite balloon;

	protected override void Awake() {
		base.Awake();
		isGroundEnemy = true;
	}
	public override void init2(float percentOne) {
		isGroundEnemy = false;
		trans.position = new Vector3(trans.position.x, trans.position.y + 80, trans.position.z);
		if(balloon != null) {
			trans.Translate(new Vector3(0,60,0));
		}
		groundLevel = y + groundLevelModif;
		base.init2(percentOne);
	}

	Vector3 balloonScaleIn;
	Vector3 balloonScaleOut;
	
	public override void OnInstantiate() {
		isGroundEnemy = true;
		base.OnInstantiate();
	}

	public override void update() {
		base.update();
		// This is cleared every frame after the base update, whatever the base set.
		isGroundEnemy = false;
		myUpdate();
	}
	
	void myUpdate() {
		if (y <= groundLevel && vY <= 0) {
			vY = 0;
			y = groundLevel;
			x -= 5;
			jump();
		} else {
			// Gravity is scaled to 60 fps, so a 0.0333 s frame subtracts about 2.
			vY -= 1 * Time.smoothDeltaTime / 0.016666f;
			x += 3;
		}
	}

	protected override void updateEscape() {
		base.updateEscape();
		myUpdate();
	}

	void jump() {
		// It jumps at once with a speed between 20 and 26.
		vY = Random.value * 6 + 20;
	}
	
	void OnPool() {
		isGroundEnemy = true;
	}
	
	public override void die() {
		base.die();
		
	}
}
