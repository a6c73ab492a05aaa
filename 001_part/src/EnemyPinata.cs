/*
 * A pinata that flies ahead on extra speed vX2, which decays each update. A second update drifts
 * it toward the main character's height. inst points to the live pinata until it is pooled.
 */
using UnityEngine;

public class EnemyPinata : BasicEnemy {
	ParticleSystem pinataParticles;
	float vX2;
	public static BasicEnemy inst;
	
	protected override void Awake() {
		specialEffect = SpecialEnemyType.advertisement;
		base.Awake();
	}
	
	public override void OnInstantiate() {
		inst = this;		
		pinataParticles = trans.Find("pinataParticler").GetComponent<ParticleSystem>();
		pup.SetUpdate(SomehowFollowMainChar, "FollowMCSomehow");
		// The power renderer shows only when KongStats' sp is set.
		if(SaveObject.Get<KongStats>().sp) {
			transform.Find("pinataPower").GetComponent<Renderer>().enabled = true;
		} else {
			transform.Find("pinataPower").GetComponent<Renderer>().enabled = false;
		}
		base.OnInstantiate();
	}

	public override void init2(float percentOne) {
		base.init2(percentOne);
		// This starts vX plus vX2 at 2 above the main character's speed.
		vX2 = MainChar.instance.generalSpeed - vX + 2;
	}

	public override void update() {
		base.update();
		x += vX2*GameHelper.timeTimeScale;
		float oldVX2 = vX2;
		// Above about 16.5 the multiply would grow vX2, so Min forces a drop of 0.02. For example,
		// 20 becomes 19.98 rather than 20.085.
		vX2 -= 0.5f;
		vX2 *= 1.03f;
		vX2 = Mathf.Min(oldVX2-0.02f, vX2);
		if(vX2<0) vX2 = 0;
		// Same pattern as the escalator: speed moves into targetVXInScreen while it is too fast.
		if(vX+vX2>GameHelper.instance.generalSpeed - 5) {
			targetVXInScreen += 0.2f;
			vX -= 0.2f;
		}
		transform.Rotate(new Vector3(0,0,-5));
	}

	void SomehowFollowMainChar() {
		// It closes 0.5% of the height gap per call, clamped to -225 to 3000.
		y = Mathf.Clamp(Mathf.Lerp(y, MainChar.instance.y, 0.005f), -225, 3000);
	}

	void OnPool() {
		inst = null;
	}
}
