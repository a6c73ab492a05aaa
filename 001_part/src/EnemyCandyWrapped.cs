/*
 * A candy enemy that bounces along its ground level. init2 lifts it 80 units and sets the ground
 * groundLevelModif above y. Every update, and every escape update, applies gravity until it lands.
 * On landing it tilts its sprite and schedules a random high jump.
 */
using UnityEngine;
using DG.Tweening;

public class EnemyCandyWrapped : BasicEnemy {
	public float groundLevelModif = 20;
	float vX2;
	public static BasicEnemy inst;
    float groundLevel;
	bool aboutToJump;

    public Transform mySprToRotateOnJump;

    protected override void Awake() {
		base.Awake();
		isGroundEnemy = true;
	}
	
	public override void init2(float percentOne) {
		isGroundEnemy = false;
		trans.position = new Vector3(trans.position.x, trans.position.y + 80, trans.position.z);
        // For example, y of 100 gives a ground level of 120.
        groundLevel = y + groundLevelModif;
		base.init2(percentOne);
	}
	
	public override void OnInstantiate() {
		isGroundEnemy = true;
		aboutToJump = false;
		base.OnInstantiate();
		// For example, vX of 10 becomes 27, then 28.08.
		vX += 17;
		vX *= 1.04f;
		targetVXInScreen = speedInScreen;
	}

	public override void update() {
		base.update();
		myUpdate();
	}
	
	void myUpdate() {
		if (y <= groundLevel && vY <= 0) {
			vY = 0;
			y = groundLevel;
			jump();
		} else {
			// Gravity is strong at 1.75 while rising fast or falling, and weak at 0.33 near the
			// apex, which gives a floaty hang time.
			if (vY >= 5 || vY <= -3)
				vY -= 1.75f * time.timeScale;
			else
				vY -= 0.33f * time.timeScale;
		}
	}

	protected override void updateEscape() {
		base.updateEscape();
		myUpdate();
	}
	
	void jump() {
		playAnim("jump");
		// While it waits on the ground, each frame replays the animation. The flag stops the tween
		// and the delayed jump from being queued again.
		if (!aboutToJump) {
			aboutToJump = true;
            pup.Tween("rotateSandwich", mySprToRotateOnJump.DORotate(new Vector3(0, 0, -10), 0.25f).SetEase(Ease.OutSine).OnComplete(RotateBack));
            pup.WaitToDo(JumpForReal, 4, "JumpingCandy");
		}
	}

	void JumpForReal() {
		isGroundEnemy = false;
		// The jump speed falls between 35 and 45.
		vY = Random.value * 10 + 35;
		aboutToJump = false;
	}

    void RotateBack() {
        pup.Tween("rotateSandwich", mySprToRotateOnJump.DORotate(new Vector3(0, 0, 15), 1).SetEase(Ease.InSine));
    }

	void OnPool() {
		isGroundEnemy = true;
		// Nothing in this class sets inst, but pooling clears it.
		inst = null;
	}
	
	protected override void GiveSpecial() {
		base.GiveSpecial();
		MainChar.instance.EnterSpecial(this);
	}

	public override void die() {
		base.die();
		
	}
}
