/*
 * Leads a chain of escalator enemies. On instantiate it spawns followers stepping up and to the
 * right, linked back to it and numbered through numEscalator. Its update bleeds off speed until it
 * nears generalSpeed minus 9.
 */
using UnityEngine;

public class EnemyEscalator : BasicEnemy {
	[SerializeField] private bool isSingle = false;

	public Transform flame1;
	public Transform flame2;

	public int numEscalator;

	protected override void Awake() {
		specialEffect = SpecialEnemyType.goodPolice;	// set before calling base.Awake()
		base.Awake();
	}

	public override void OnInstantiate() {
		numEscalator = 0;
		goodPoliceCostume = 0;
		anim.Play(goodPoliceCostume.ToString());
		// The flame layout is picked by costume once the delay of 1 elapses.
		pup.WaitToDo(()=>{
			if(goodPoliceCostume ==0) {
				flame1.localPosition = Vector3.zero;
				flame2.localPosition = Vector3.zero;
			} else if (goodPoliceCostume == 1) {
				flame1.localPosition = Vector3.zero;
				flame2.localPosition = new Vector3(3, -1f,0);
			} else if (goodPoliceCostume == 2) {
				flame1.localPosition = new Vector3(-6f,7f,0);
				flame2.localPosition = new Vector3(3,-5.5f, 0);
			}
		}, 1);

		float nextX = x;
		float nextY = y;
		// The chain length includes this leader, so the loop spawns one fewer follower. For
		// example, 5 gives 4 followers.
		int escalatorsLeft = GummyStats.corruptedCop;
		if(isSingle) escalatorsLeft = 1;

		// Only a chain of exactly 5 ends with the escalator2 prefab, used when the counter reaches
		// 1.
		bool tookAChance = escalatorsLeft == 5;
		while(--escalatorsLeft>0) {
			// Offsets add up, so each follower sits 650–900 right of and 225–425 above the
			// previous one, just in front of the main character.
			nextX += UnityEngine.Random.Range(650,900);
			nextY += UnityEngine.Random.Range(225,425);
			GameObject go;
			if(tookAChance && escalatorsLeft == 1) {
				go = Puppet.instantiate("enemies/escalator2",new Vector3(nextX, nextY, MainChar.instance.transform.position.z - 0.6f));
			} else {
				go = Puppet.instantiate("enemies/EscalatorSingleEnemy",new Vector3(nextX, nextY, MainChar.instance.transform.position.z - 0.6f));
			}
			EnemyEscalatorIndividual follower = go.GetComponent<EnemyEscalatorIndividual>();
			follower.leftMost = this;
			// leftMost must be set before init2, which numbers the follower from the leader's
			// counter. vX is copied afterwards so the base init2 cannot overwrite it.
			follower.init2(1);
			follower.vX = vX;
		}
		base.OnInstantiate();
	}

	public override void die() {
		vY = MainChar.instance.vY; 
		GameHelper.instance.spawnParticles(this, "enemies/02_particles/StompRegenPart_0" + goodPoliceCostume, 0, 0, 6, -16);
		base.die();
		// caught2 is set only after the base death has run.
		caught2 = true;
	}

	protected override void GiveSpecial() {
		base.GiveSpecial();
		MainChar.instance.EnterSpecial(this);
	}

	void OnPool() {
		// Pooling it past x -200 counts as a missed enemy.
		if (x < -200)
			MissionMaster2.Call("wannabearMissed");
	}

	public override void update() {
		base.update();
		// For example, with generalSpeed 30 and vX 25, each frame moves 0.2 from vX into
		// targetVXInScreen until vX reaches 21.
		if(vX>GameHelper.instance.generalSpeed-9) {
			targetVXInScreen += 0.2f;
			vX -= 0.2f;
		}
	}

	public override void init2(float percentOne) {
		base.init2(percentOne);
		vX = GameHelper.instance.generalSpeed-12;
		targetVXInScreen = speedInScreen;
	}
}
