/*
 * Runs the main character's honey-pot power-up, in which the character rolls as a ball that
 * gathers enemies and particles. OnStart moves the character under a new parent transform. That
 * parent also holds a container child that stores collected objects, and a late update spins the
 * character and keeps both transforms aligned. Hit enemies become victim objects placed on rings
 * by getPositionInCollection, which also grows the character's collision circle. The first landing
 * starts the rolling sound, the end timer and a per-frame speed increase. OnFinish releases
 * everything, adds any speed not yet given, and destroys the parent.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class MainCharStateHoneyPot : MainCharState
{
	/// <summary>
	/// Serves both as the delay before QuitSpecial and as the divisor for speed gains, so the full
	/// speed gain is GummyStats.stickyBallHorizontal.
	/// </summary>
	int powerUpDuration = 320;
	float vR;
	int numEnemiesInCollection;
	FakeCollider circ;

	Transform honeyPot;
	Transform honeyPotParent;
	int onIncreaseSpdTimeLeft;
	bool firstTimeHitGround;
	bool tweening;
	bool beginCheckParticles;
	bool finishing;

	List<EnemyVictim> allEnemies;
	List<PhysicalParticle> allParticles;
	AudioObject aud;

	public override void OnStart ()
	{
		MissionMaster2.Call ("startSpecial");
		MissionMaster2.Call ("inHunnyPotter");

		AudioController.Play ("BB3_SFX_HoneyPot_Activate");

		allEnemies = new List<EnemyVictim> ();
		allParticles = new List<PhysicalParticle> ();

		myChar.maybeTooMuchCurrency = true;

		// Uses the integer overload, so the starting spin is 2, 3 or 4.
		vR = Random.Range (2, 5);
		finishing = false;

		// The character's own circle; getPositionInCollection changes its radius.
		circ = myChar.GetComponent<FakeCollider> ();
		base.OnStart ();
		onIncreaseSpdTimeLeft = powerUpDuration;
		myChar.inNormalState = false;
		myChar.inHoneyPot = true;
		myChar.maybeTooMuchCurrency = true;
		firstTimeHitGround = false;
		myChar.playAnim ("honey");

		// Sets up the hierarchy: honeyPotParent sits under the character's former parent, and both
		// honeyPot and the character sit under honeyPotParent as siblings.
		honeyPot = new GameObject ().transform;
		honeyPotParent = new GameObject ().transform;
		honeyPotParent.parent = myChar.transform.parent;
		honeyPot.parent = honeyPotParent;

		honeyPotParent.transform.position = myChar.transform.position;
		myChar.transform.parent = honeyPotParent;

		pup.SetUpdate (update, "honeyUpdate", UpdatePhase.Late, -6000000);
		GameMaster.caller.Listen ("nextDoor", myChar.QuitSpecial);
		numEnemiesInCollection = 0;
		myChar.groundHeightMod = -25;

		// With no enemies yet, this is called only to set circ.radius: 10 + 5*19 = 105.
		getPositionInCollection ();

		// Makes the character rise at a speed of at least 32 at start.
		myChar.vY = Mathf.Max (myChar.vY, 32f);

		GameHelper.instance.spawnParticles (myChar, "enemies/02_particles/HoneyPotPart", 0f, 0f, 0f, -8f);

		Puppet.instantiate("enemies/02_particles/honeyPartGummy",myChar.transform.position,null).GetComponent<EnemyVictim>().Start2(false);

		tweening = false;
		beginCheckParticles = false;
		pup.WaitToDo (() => {
			beginCheckParticles = true;
		}, 10);
	}

	void update ()
	{
		// Turns by vR degrees clockwise per 1/60 s, scaled by the frame time so the spin rate does
		// not depend on frame rate.
		myChar.transform.Rotate (new Vector3(0f,0f,-vR*Time.smoothDeltaTime/0.016666f));

		honeyPotParent.position = myChar.transform.position;
		honeyPot.rotation = myChar.transform.rotation;
		// The parent first moves to the character, and zeroing the local position then keeps the
		// character at its parent's origin.
		myChar.transform.localPosition = Vector3.zero;

		if(!beginCheckParticles)return;
		Vector3 before = honeyPotParent.localScale;
		// The squash tween scales the parent, so the touch test and reparenting run at unit scale,
		// and the scale is restored afterwards.
		honeyPotParent.localScale = new Vector3(1,1,1);
		int i = PhysicalParticle.allParticles.Count;
		// Walks the list backwards from the end.
		while(i-->0)
		{
			PhysicalParticle particle = PhysicalParticle.allParticles[i];

			if(circ.TouchesPoint(particle.transform.position))
			{
				// Each captured particle stops its own motion, joins the rotating container and
				// moves 1 unit toward the camera on z.
				particle.enabled = false;
				particle.transform.parent = honeyPot;
				particle.transform.Translate(0f,0f,-1f);
			}
		}
		honeyPotParent.localScale = before;
		// vY drops by 1 on each update.
		myChar.vY--;
	}

	public override void OnClick ()
	{
	}

	public override bool IsAnimOk (string anim)
	{
		return anim == "honey";
	}

	void OnIncreaseSpd()
	{
		AddSpeedOverTime(1);
		onIncreaseSpdTimeLeft--;
	}

	/// <summary>
	/// Only big or forced boosts pass, halved until finishing is set; the base call receives
	/// forceBoost as isBigBoost and false as forceBoost.
	/// </summary>
	public override void receiveVerticalBoost (float boost, float minBounce = 18, bool isBigBoost = false, bool forceBoost = false, float bounceAbsorb = 0)
	{
		//don't receive boost from enemy anymore
		if(isBigBoost || forceBoost)
		{
			if(!finishing)
			{
				boost*=0.5f;
			}
			base.receiveVerticalBoost (boost, minBounce, forceBoost, false, bounceAbsorb);
		}
	}

	public override void receiveHorizontalBoost (float horizontalBoost, float strugglHelpPercent = 0.5F, bool forceBoost = false)
	{
		if(horizontalBoost>5.0f || forceBoost)
		{
			base.receiveHorizontalBoost (horizontalBoost, strugglHelpPercent, forceBoost);
		}
	}

	//Automatiquement, lorsque le chara collide avec un enemi, elle ajoute se celui-ci dans sa collection
	public override void OnCollideWithEnemy (BasicEnemy enem, string colIdentity, bool victimProxy = false)
	{
		// Police, cash and explosive types are never collected; every enemy is smashed.
		if(enem.specialEffect != SpecialEnemyType.police && enem.specialEffect != SpecialEnemyType.cash && enem.specialEffect != SpecialEnemyType.airCash && enem.specialEffect != SpecialEnemyType.explosive && enem.specialEffect != SpecialEnemyType.airExplosive )
		{
			AddToCollection (enem);
		}
		//Que l'objet soit ajouté à la collection ou non, l'ennemi doit toujours être détruit
		enem.getSmashed ();

		if(enem.specialEffect == SpecialEnemyType.cash || enem.specialEffect == SpecialEnemyType.airCash || enem.specialEffect == SpecialEnemyType.explosive || enem.specialEffect == SpecialEnemyType.airExplosive)
		{
			// Cash and explosive enemies start another special; all other enemies, including
			// police, give gold.
			myChar.EnterSpecial (enem);
		}
		else
		{
			myChar.receiveGolds (enem.cashToGive);
		}
	}

	public void AddToCollection (BasicEnemy enem)
	{
		// Special enemies other than police are not collected.
		if(enem.isSpecial && !enem.isPolice)return;
		//générer la victimeeeee
		Transform tr;
		if(enem.victimPrefab)
		{
			tr = Puppet.instantiate (enem.victimPrefab).transform;
		}
		else if(enem.isGroundEnemy)
		{
			tr = Puppet.instantiate ("enemies/03_victims/VictimGroundEnemy").transform;
		}
		else
		{
			tr = Puppet.instantiate ("enemies/03_victims/VictimFlyingEnemy").transform;
		}
		EnemyVictim victim = tr.GetComponent<EnemyVictim> ();

		Vector3 before = honeyPotParent.localScale;
		honeyPotParent.localScale = new Vector3(1,1,1);

		int i = allEnemies.Count;
		while(i-->0)
		{
			// Each victim already held has its world position scaled by 0.998 before the new one
			// is added.
			allEnemies[i].transform.position*=0.998f;
		}
		allEnemies.Add(victim);
		tr.parent = honeyPot;
		tr.localPosition = getPositionInCollection ();
		tr.rotation = Quaternion.Euler(0,0,Random.Range(0,360));
		Debug.Log("TU VEUX LE FAIRE? BONNE CHANCE MON GRAND! START IN BALL TEN AS BESOIN");
		numEnemiesInCollection++;

		// The shadow grows 0.05 per item; for example, 10 items give 1.6 + 0.5 = 2.1.
		myChar.shadow.updateScale(1.6f+numEnemiesInCollection*0.05f);
		honeyPotParent.localScale = before;
	}

	/// <summary>
	/// Takes an existing victim; unlike the other overload, it does not add to allEnemies and finds
	/// held victims through honeyPot's children.
	/// </summary>
	public void AddToCollection (EnemyVictim victim)
	{
		Transform tr = victim.transform;

		Vector3 before = honeyPotParent.localScale;
		honeyPotParent.localScale = new Vector3(1,1,1);

		EnemyVictim[] victims = honeyPot.GetComponentsInChildren<EnemyVictim>();
		int i = victims.Length;
		while(i-->0)
		{
			victims[i].transform.position*=0.998f;
		}
		tr.parent = honeyPot;
		tr.localPosition = getPositionInCollection ();
		tr.rotation = Quaternion.Euler(0,0,Random.Range(0,360));
		Debug.Log("TU VEUX LE FAIRE? BONNE CHANCE MON GRAND! START IN BALL TEN AS BESOIN");
		numEnemiesInCollection++;

		myChar.shadow.updateScale(1.6f+numEnemiesInCollection*0.05f);
		honeyPotParent.localScale = before;
	}

	Vector3 getPositionInCollection ()
	{
		int nbCircle = 5;
		float mod = numEnemiesInCollection;

		// The first ring holds counts 0 to 10, because the loop runs only when mod - 5 >= 6. For
		// count 11, mod becomes 6 and nbCircle 6, which stops the loop.
		while ((mod - nbCircle) >= (nbCircle + 1)) {
			mod -= nbCircle;
			nbCircle++;
		}

		// For count 3 on ring 5: 10 + 95 + 6.9 = 111.9.
		circ.radius=10+nbCircle*19+mod*2.3f;

		// Equals 360*(mod/nbCircle + nbCircle*0.2) degrees; for count 3 this is 360*(0.6 + 1) =
		// 576.
		float angle = 2.0f * Mathf.PI * (mod / nbCircle + nbCircle * 0.2f)*Mathf.Rad2Deg;

		// Ring 5 sits 80 from the center, and each further ring is 25 farther out.
		Vector2 pos = new Vector2 (0, 30 + (nbCircle - 3) * 25);
		return rotateVector (pos, angle);
	}

	Vector2 rotateVector (Vector2 v, float angle)
	{
		// Converts degrees back to radians and rotates the vector counterclockwise.
		float sinAngle = Mathf.Sin(angle/57.2957795f);
		float cosAngle = Mathf.Cos(angle/57.2957795f);
		float x = v.x;
		float y = v.y;
		v.x = (cosAngle * x) - (sinAngle * y);
		v.y = (sinAngle * x) + (cosAngle * y);
		return v;
	}

	public override void OnLand ()
	{
		// On the first landing only: starts the rolling sound, schedules QuitSpecial after
		// powerUpDuration, focuses 3 before the end and unfocuses 17 later, and starts the
		// per-frame speed gain.
		if (!firstTimeHitGround) {
			aud = AudioController.Play ("BB3_SFX_HoneyPot_Rolling");

			pup.WaitToDo (myChar.QuitSpecial, powerUpDuration, tag: "specialEffect");
			pup.WaitToDo (() => {
				myChar.FocusOnBurrito(1f, 0.2f);
				pup.WaitToDo (() => {
					myChar.UnFocusOnBurrito(0.7f, 0.55f, 1.2f);
				}, 17);
			}, powerUpDuration - 3, tag: "specialEffect2");
			pup.SetUpdate (OnIncreaseSpd, "IncreaseSpd");
			firstTimeHitGround = true;
		}

		// Rebounds upward at a quarter of the impact speed; for example, -40 becomes 10.
		myChar.vY=Mathf.Abs(myChar.vY*0.25f);
		float circleSize = 2f*Mathf.PI*circ.radius;
		float circleRot = (myChar.generalSpeed/circleSize)*360;
		// The rolling rate is generalSpeed over the circumference, in degrees. It is blended into
		// the spin; for example, vR 3 and circleRot 10 give (27 + 10)*0.093 = 3.441.
		vR = (vR*9+circleRot)*0.093f;
			
		float bouncingPower = Mathf.Min (myChar.vY, 4f);
		// Since vY must exceed 10, bouncingPower is always 4, so the squash is always (1.08, about
		// 0.926).
		if (!tweening && myChar.vY > 10f) {
			float squash = 1 + bouncingPower * 0.02f;
			honeyPotParent.localScale = new Vector3 (squash, 1 / squash, 1f);
			tweening = true;
			pup.Tween ("bounceHoneyPot", honeyPotParent.DOScale (new Vector3 (1, 1, 1), 0.5f).SetEase (Ease.OutBack, 6));
		}
		pup.WaitToDo (() => {
			tweening = false;
		}, 5, "noTween");
	}

	public override void OnFinish ()
	{
		base.OnFinish ();
		MissionMaster2.Call ("specialFinished");
		MissionMaster2.Call ("outHunnyPotter");
		// The character is unparented first so it is not destroyed along with honeyPotParent at
		// the end.
		myChar.transform.parent = null;
		myChar.transform.localScale = new Vector3 (1, 1, 1);
		GameMaster.caller.CancelListen ("nextDoor", myChar.QuitSpecial);
		pup.SetUpdate (null, "honeyUpdate");
		pup.SetUpdate (null, "IncreaseSpd");
		myChar.inHoneyPot = false;
		myChar.fallStomping = false;
		myChar.hurted = false;
		myChar.inHoneyPot = false;
		myChar.transform.rotation = new Quaternion ();
		// Set before the boost below, so that boost is not halved.
		finishing = true;
		myChar.maybeTooMuchCurrency = false;
		myChar.midExplosion ();
		myChar.ZoomTo (0.7f, 0.55f, 1.2f, Ease.OutQuad);
		myChar.receiveVerticalBoost (GummyStats.stickyBallVertical, Random.Range(34, 37), true, true);

		if(aud!=null)
		{
			aud.Stop ();
		}

		SendEverythingFlying ();

		pup.CancelWaitToDo ("specialEffect2");
		pup.CancelWaitToDo ("specialEffect");

		// Gives the speed from the frames left; for example, with 220 left, 220/320 of
		// stickyBallHorizontal is added.
		AddSpeedOverTime (onIncreaseSpdTimeLeft);

		myChar.receiveHorizontalBoost (GummyStats.stickyBallHorizontal*0.15f, 0.25f, true);

		UnityEngine.Object.Destroy (honeyPotParent.gameObject);
	}

	void AddSpeedOverTime(int nbFrame)
	{
		myChar.generalSpeed+=GummyStats.stickyBallHorizontal*nbFrame/powerUpDuration;
	}

	void SendEverythingFlying()
	{		
		AudioController.Play("BB3_SFX_HoneyPot_Explosion");

		EnemyVictim[] victims = honeyPot.GetComponentsInChildren<EnemyVictim>();
		int i = victims.Length;
		while(i-->0)
		{
			// Victims are detached before the container is destroyed in OnFinish.
			victims[i].transform.parent = null;
			Debug.Log("TAS AUSSI BESOIN DE FLYING");
		}

		PhysicalParticle[] particles = honeyPot.GetComponentsInChildren<PhysicalParticle>();
		i = particles.Length;
		while(i-->0)
		{
			particles[i].Restart();
			// Undoes the disabling done on capture and launches each particle at generalSpeed plus
			// 0 to 149 horizontally, and at the character's vY plus -50 to 49 vertically.
			particles[i].enabled = true;

			particles[i].vX = GameHelper.instance.generalSpeed + Random.Range(0,150);
			particles[i].vY = MainChar.instance.vY + Random.Range(-50,50);
		}

		pup.WaitToDo (() => {
			MissionMaster2.Call("explodePotter");
		}, 22);
		
		pup.WaitToDo (() => {
			MissionMaster2.Call("explodePotterFinish");
		}, 200);

	}

	public override void OnDoor ()
	{
		MissionMaster2.Call("doorReached");
		// Both door boosts are forced, so this state's filters let them through.
		myChar.receiveVerticalBoost (GummyStats.barrelVertical*0.22f, Random.Range(22, 25), forceBoost: true);
		myChar.receiveHorizontalBoost (GummyStats.barrelHorizontal*0.33f, 0.5f, true);
		base.OnDoor ();
	}
}
