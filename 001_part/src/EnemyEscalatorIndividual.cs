/*
 * A follower in the escalator chain. init2 takes the leader's next number as its costume, then
 * after a delay plays that animation and places its flames. Each update copies the leader's speeds
 * while the leader lives, so the chain moves as one.
 */
using UnityEngine;

public class EnemyEscalatorIndividual : BasicEnemy {

	public EnemyEscalator leftMost;
	public Transform flame1;
	public Transform flame2;
	public bool isLast;

	public override void OnInstantiate() {
		base.OnInstantiate();
	}

	protected override bool ultimateCheckIfOutInAdvance() {
		// It leaves early only when it runs faster than the world and the leader is past x 4000.
		return vX > GameHelper.instance.generalSpeed && leftMost.transform.position.x > 4000;
	}

	public override void init2(float percentOne) {
		base.init2(percentOne);
		// Pre-increment numbers the followers 1, 2, 3 and so on. The leader resets the counter to
		// 0 when it is instantiated.
		goodPoliceCostume = ++leftMost.numEscalator;
		// The last follower keeps its prefab look. Costumes above 4 play an animation but leave
		// the flames in place.
		if(!isLast) pup.WaitToDo(()=>{
			anim.Play(goodPoliceCostume.ToString());
			if(goodPoliceCostume ==0) {
				flame1.localPosition = Vector3.zero;
				flame2.localPosition = Vector3.zero;
			} else if (goodPoliceCostume == 1) {
				flame1.localPosition = Vector3.zero;
				flame2.localPosition = new Vector3(3, -1f,0);
			} else if (goodPoliceCostume == 2) {
				flame1.localPosition = new Vector3(-6f,7f,0);
				flame2.localPosition = new Vector3(3,-5.5f, 0);
			} else if (goodPoliceCostume == 3) {
				flame1.localPosition = new Vector3(-12.1f,6.4f,0);
				flame2.localPosition = new Vector3(3,-5.5f, 0);
			} else if (goodPoliceCostume == 4) {
				flame1.localPosition = new Vector3(-6f,7f,0);
				flame2.localPosition = new Vector3(3,-5.5f, 0);
			}
		}, 1);
	}

	public override void update() {
		base.update();
		// Once the leader is dead, followers keep whatever speed they last had.
		if(leftMost != this && !leftMost.isDead) {
			vX = leftMost.vX;
			targetVXInScreen = leftMost.targetVXInScreen;
		}
	}

	public override void die() {
		vY = MainChar.instance.vY; 
		GameHelper.instance.spawnParticles(this, "enemies/02_particles/StompRegenPart_0" + goodPoliceCostume, 0, 0, 6, -16);
		base.die();
		caught2 = true;
	}

	protected override void GiveSpecial() {
		base.GiveSpecial();
		MainChar.instance.EnterSpecial(this);
	}

	/// <summary>
	/// Pooling it past x -200 reports a miss, the same as the leader does.
	/// </summary>
	void OnPool() {
		if (x < -200)
			MissionMaster2.Call("wannabearMissed");
	}

	public override void dieForNothing() {
		base.dieForNothing();
		// Here the particles come after the base call, the reverse of the order in die.
		GameHelper.instance.spawnParticles(this, "enemies/02_particles/StompRegenPart_0" + goodPoliceCostume, 0, 0, 6, -16);
	}
}
