/*
 * A rolling enemy that hops along its ground level. init2 lifts it 80 units. Each update spins it
 * by vR, applies gravity of 2 per scaled frame, and on landing hops again. Its "rotate" child
 * spins by myvR on every call.
 */
using UnityEngine;

public class EnemyManboy : BasicEnemy {
	float groundLevelModif = 20;
	float vX2;
	public static BasicEnemy inst;
	float groundLevel;
	public float myvR;
	public Transform myRotationClip;

	protected override void Awake() {
		base.Awake();
		isGroundEnemy = true;
		// This expects a child named "rotate".
		myRotationClip = transform.Find("rotate");
	}
	
	public override void init2(float percentOne) {
		isGroundEnemy = false;
		trans.position = new Vector3(trans.position.x, trans.position.y + 80, trans.position.z);
		groundLevel = y + groundLevelModif;
		base.init2(percentOne);
	}
	
	public override void OnInstantiate() {
		isGroundEnemy = true;
		// For example, generalSpeed 50 gives -8, then -8.5 to -7 after the random term. The base
		// caps at -12 once generalSpeed reaches 90.
		myvR = Mathf.Max(-3 - GameHelper.instance.generalSpeed * 0.1f, -12) + UnityEngine.Random.Range(-0.5f, 1f);
		base.OnInstantiate();
		vX += 17;
		vX *= 1.04f;
		targetVXInScreen = speedInScreen;
		// Resets the body and its spin so a reused instance starts upright.
		transform.localRotation = new Quaternion();
		vR = 0;
	}

	public override void update() {
		base.update();
		myUpdate();
	}
	
	void myUpdate() {
		transform.Rotate(new Vector3(0, 0, vR* time.timeScale));
		if (y <= groundLevel && vY <= 0) {
			vY = 0;
			y = groundLevel;
			jump();
		} else {
			vY -= 2 * time.timeScale;
		}
		// Unlike the body spin, this spin ignores timeScale.
		myRotationClip.Rotate(new Vector3(0f,0f,myvR));
	}

	protected override void updateEscape() {
		base.updateEscape();
		myUpdate();
	}
	
	void jump() {
		isGroundEnemy = false;
		// Nine times in ten it makes a small hop: the integer Range gives 6 to 9. Otherwise it
		// gets a random speed from 0 to 23.
		if(UnityEngine.Random.value>0.1f) {
			vY = Mathf.Max(0, UnityEngine.Random.Range(6,10));
		} else {
			vY = UnityEngine.Random.value * (29-6);
		}
	}

	void OnPool() {
		isGroundEnemy = true;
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
