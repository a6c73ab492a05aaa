/*
 * Runs a flappy-style powerup for the main character. OnStart spawns a chased target, raises and
 * zooms the camera, and schedules timers for the end of spawning and the end of flapping. Each
 * update applies gravity and damping, spawns kiss enemies while spawning is on, and stops clicking
 * once the chased target falls behind the character. Clicks flap upward, and a hit on a
 * "biancaHurt" collider quits the special. Success switches to a cart boost that later restores
 * speed and closes the flappy game. OnFinish undoes the visuals, camera, listeners and pending
 * timers.
 */
using System;
using UnityEngine;
using DG.Tweening;
public class MainCharStateBianca : MainCharState {
	/// <summary>
	/// Gates Flap. FinishPowerup, a flap above 2500, CartBoost and GetHurt all clear it.
	/// </summary>
	bool canClick;
	/// <summary>
	/// Makes OnFinishFlappyGame run once, because both OnFinish and the BiancaBoost delay call it.
	/// </summary>
	bool finished;
	/// <summary>
	/// Switches OnUpdate from flapping physics to cart physics.
	/// </summary>
	bool inCart;
	bool succeeded;
	private Transform AnchorParticlesWizard;
	/// <summary>
	/// Spawn countdowns, decremented in OnUpdate while canSpawn is set.
	/// </summary>
	int nextSpawn;
	int nextDangerousSpawn;
	bool canSpawn;
	bool onDoor;
	int nextMeSpawn;
	/// <summary>
	/// The flame's cart-side local position, saved before OnStart moves the flames to the moto
	/// anchor and restored by CartBoost and OnFinish.
	/// </summary>
	Vector3 cartFlamePos;
	float lastSpeed;
	Transform biancaBeingChased;
	bool finishing;
	/// <summary>
	/// The propulsion loop. It is set back to null when the loop has fully played, so OnFinish only
	/// stops a loop that is still live.
	/// </summary>
	AudioObject prop;
	public override void OnStart(){
		
		pup.CancelWaitToDo("finishFlappy");
		MissionMaster2.Call("startSpecial");
		pup.WaitToDo(()=>{
			MissionMaster2.Call("inGumdalf");
		},1);
		AudioController.Play("PPG_SFX_Bianca_EnterPowerUp_03");
		// CartBoost tints the cart dark red, so each start resets it to white.
		myChar.biancaCart.GetComponent<tk2dSprite>().color = Color.white;
		cartFlamePos = myChar.biancaFlames.transform.localPosition;
		myChar.biancaFlames.transform.localPosition = myChar.AnchorFlameMoto.transform.localPosition;
		myChar.biancaFlames.SetActive(true);
		canClick = true;
		myChar.inNormalState = false;

		base.OnStart();
		myChar.playAnim("flappyIdle",true);
		biancaBeingChased = Puppet.instantiate("enemies/BiancaChased",new Vector3(myChar.x,myChar.y,MainChar.instance.transform.position.z-0.6f)).transform;
		myChar.repositionCam(new Vector2(myChar.defaultCamPos.x,350),0.1f,Ease.OutQuad);
		// Random.Range with ints excludes the upper bound, so the opening lift is 38 to 42.
		myChar.SetvYAfter(UnityEngine.Random.Range(38,43));
		finished = false;
		succeeded = false;
		inCart = false;
		finishing = false;
		nextSpawn = 0;
		// The dangerous and aimed spawns start at 0 to 49, so they are staggered from the regular
		// spawn, which fires on the first eligible update.
		nextDangerousSpawn = UnityEngine.Random.Range(0,50);
		nextMeSpawn = UnityEngine.Random.Range(0,50);
		canSpawn = false;
		GameMaster.caller.Listen("beginKiss",OnBeginKiss);
		// The tutorial and star are shown once. Recording FirstFlappyHit blocks a repeat, and they
		// are skipped once the cactus is unlocked.
		if(SaveObject.Get<Progress>().isCactusUnlocked==false && GameMaster.playerStats.specialEvents.Contains(SpecialEvent.FirstFlappyHit)==false){
			GameMaster.playerStats.specialEvents.Add(SpecialEvent.FirstFlappyHit);
			pup.WaitToDo(()=>{
				UI.GetPage("pop_tutoFlappy").Show();
			},15);
			
			pup.WaitToDo(()=>{
				myChar.GetStar("FirstFlappyHit");
			},20);
		}
		
		// 60*6+20 = 380 units until flapping ends. 60*3+40 = 220 units until kiss spawning stops.
		pup.WaitToDo(FinishPowerup,60*6+20,"finishPower");
		pup.WaitToDo(OnEndKiss,60*3+40,"endkiss");

		// Zoom stays locked until OnFinish releases it.
		myChar.ZoomTo(0.8f,0.55f,zLock:-1);
		myChar.zoomLocked = true;

		NoseUp();

		if(myChar.isBeast)
			myChar.biancaBlissHair.SetActive(true);

	}
	private void FinishPowerup(){
		// Also reached from OnUpdate, so the scheduled call is cancelled here.
		pup.CancelWaitToDo("finishPower");
		canClick = false;
		//The SuccessPart Take Care of the End
		if(!succeeded){
			myChar.biancaFlames.SetActive(false);
		}
	}
	private void OnEndKiss(){
		canSpawn = false;
	}
	private void OnBeginKiss(){
		canSpawn = true;
	}
	private void OnFinishFlappyGame(){
		if(finished) return;
		finished = true;
		GameMaster.caller.Call("ClearFlappyGame");
		GameMaster.caller.CancelListen("FinishFlappyGame",OnFinishFlappyGame);
		AudioController.Play("PPG_SFX_Bianca_DestructionCart");
		myChar.receiveVerticalBoost(GummyStats.flappyVertical*0.66f,UnityEngine.Random.Range(18,22),false,true);
		Finish();
	}
	public void Finish(){

		myChar.QuitSpecial();
	}

	public override void OnLand(){
		myChar.midExplosion();
		myChar.receiveVerticalBoost(GummyStats.flappyVertical*0.66f,UnityEngine.Random.Range(22,26),false,true);
		myChar.receiveHorizontalBoost(GummyStats.flappyHorizontal*0.33f,0.5f,true);
		GameMaster.caller.Call("ClearFlappyGame");
		myChar.QuitSpecial();
		base.OnLand();
	}
	public override void OnClick(){
		if(canClick){
			Flap();
		}
	}
	public override void OnUpdate(){
		base.OnUpdate();
		// While flying, gravity takes 0.18 from vY per update. In the cart, vY is pinned to 1 and
		// speed grows by flappySpeed*1800*timeScale, 30 times the flying rate of
		// flappySpeed*60*timeScale.
		if(!inCart){
			myChar.vY -= 0.18f;
			myChar.generalSpeed += GummyStats.flappySpeed*myChar.time.timeScale*60;
		}else{
			myChar.vY = 1;
			myChar.generalSpeed += GummyStats.flappySpeed*0.5f*60f*myChar.time.timeScale*60f;
		}
		// Damping applies in both modes, so in the cart vY settles at 0.98 each update.
		myChar.vY *= 0.98f;
		if(canSpawn){
			// The counters use post-decrement, so a counter at 0 fires now. Only one branch fires
			// per update, and later counters tick down only on updates where the earlier ones did
			// not fire.
			if(nextSpawn--<=0){
				nextSpawn = UnityEngine.Random.Range(40,60);
				// Two kisses enter at x 2200: one in the lower band from -450 to below 1450, one
				// in the upper band from 1500 to below 2500.
				Puppet.instantiate("enemies/BiancaKiss",new Vector3(2200,UnityEngine.Random.Range(-450,1450),myChar.transform.position.z-0.1f)).GetComponent<BiancaKiss>();
				Puppet.instantiate("enemies/BiancaKiss",new Vector3(2200,UnityEngine.Random.Range(1500,2500),myChar.transform.position.z-0.1f)).GetComponent<BiancaKiss>();
			}else if(nextDangerousSpawn--<=0){
				nextDangerousSpawn = UnityEngine.Random.Range(40,60);
				// Aimed at the character's height, offset -100 to 99, and never below -450.
				Puppet.instantiate("enemies/BiancaKiss",new Vector3(2200,Mathf.Max(-450,myChar.transform.position.y + UnityEngine.Random.Range(-100,100)),myChar.transform.position.z-0.1f)).GetComponent<BiancaKiss>();
			}else if(nextMeSpawn--<=0){
				nextMeSpawn = UnityEngine.Random.Range(40,60);
				// The same aiming, but at the chased target's height.
				Puppet.instantiate("enemies/BiancaKiss",new Vector3(2200,Mathf.Max(-450,BiancaChased.instance.transform.position.y + UnityEngine.Random.Range(-100,100)),myChar.transform.position.z-0.1f)).GetComponent<BiancaKiss>();
			}
		}
		// Once the chased target's x drops below the character's, clicking ends.
		if(!finishing && biancaBeingChased.position.x < myChar.transform.position.x)
		{
			FinishPowerup();
		}
	}
	public override void OnCollideWithEnemy(BasicEnemy enem,string colIdentity,bool victimProxy=false){
		base.OnCollideWithEnemy(enem,colIdentity,victimProxy);
		// Only the "biancaHurt" collider hurts. Other collisions get only the base handling.
		if(colIdentity=="biancaHurt"){
			AudioController.Play("PPG_SFX_Bianca_DestructionCart");
			GetHurt();
			myChar.currentState.StopControlFor(4);
		}
	}
	void Flap(){
		myChar.vY*=0.9f;
		// Below y 2500 a flap sets vY to 21. Higher up it gives a weak 6 and blocks clicks for 7
		// units, which limits climbing.
		if(myChar.y < 2500)
			myChar.vY = 21;
		else{
			myChar.vY = 6;
			canClick = false;
			pup.WaitToDo(()=>{
				canClick = true;
			},7,"flapCooldown");
		}
		NoseUp();
	}
	void NoseUp(){
		pup.Tween("NoseChange",myChar.transform.DOLocalRotate(new Vector3(0,0,16),230,RotateMode.Fast).SetSpeedBased(true).SetEase(Ease.OutQuad).OnComplete(NoseDown));
	}
	void NoseDown(){
		pup.Tween("NoseChange",myChar.transform.DOLocalRotate(new Vector3(0,0,-3),110,RotateMode.Fast).SetEase(Ease.InOutQuad).SetSpeedBased(true).OnComplete(NoseWobble));
	}
	void NoseWobble(){
		pup.Tween("NoseChange",myChar.transform.DOLocalRotate(new Vector3(0,0,-6),0.1f).SetEase(Ease.Linear),myChar.transform.DOLocalRotate(new Vector3(0,0,-3),0.1f).SetEase(Ease.Linear).SetDelay(0.1f).OnComplete(NoseWobble));
	}
	public override void receiveVerticalBoost (float boost, float minBounce= 18, bool isBigBoost = false, bool forceBoost = false, float bounceAbsorb = 0)
	{
		// Vertical boosts without forceBoost are dropped during this state.
		if(forceBoost)
			base.receiveVerticalBoost(boost,minBounce,isBigBoost,forceBoost,bounceAbsorb);
	}
	public override void receiveHorizontalBoost(float horizontalBoost, float strugglHelpPercent = 0.5f, bool forceBoost = false){
		// The non-short-circuit | evaluates both sides. A boost passes if it is over 5 or forced,
		// so an unforced 3 is ignored.
		if(horizontalBoost>5 | forceBoost)
			base.receiveHorizontalBoost(horizontalBoost,strugglHelpPercent,forceBoost);
	}
	/// <summary>
	/// Landing on a gummy has no effect in this state.
	/// </summary>
	public override void OnLandOnGummy (BasicEnemy enem)
	{
		
	}
	public override void OnFinish(){
		if(prop != null)
			prop.Stop();
		myChar.zoomLocked = false;
		MissionMaster2.Call("specialFinished");
		MissionMaster2.Call("outGumdalf");
		myChar.biancaFlames.transform.localPosition = cartFlamePos;
		myChar.biancaCart.SetActive(false);
		myChar.biancaFlames.SetActive(false);
		myChar.biancaHelmet.SetActive(false);
		if(myChar.isBeast){
			myChar.biancaBlissHair.SetActive(false);
			myChar.biancaBlissHair2.SetActive(false);
		}
		pup.Tween("NoseChange",myChar.transform.DORotate(Vector3.zero,0.1f));
		base.OnFinish();
		// Runs after base.OnFinish. The finished flag keeps it to one run if the BiancaBoost delay
		// already called it.
		OnFinishFlappyGame();
		myChar.ZoomTo(1,0.55f,zLock:-1);
		myChar.repositionCam(myChar.defaultCamPos,0.3f,Ease.OutQuad);
		StopControlFor(10);
		GameMaster.caller.CancelListen("beginKiss",OnBeginKiss);
		GameMaster.caller.CancelListen("endKiss",OnEndKiss);
		// Leaving through a door skips the EndBianca signal.
		if(!onDoor)
			GameMaster.caller.Call("EndBianca");
		pup.CancelWaitToDo("finishPower");
		pup.CancelWaitToDo("endkiss");
	}
	public override void Success(){
		// base.Success is deferred until the end of the 120-unit cart boost.
		succeeded = true;
		CartBoost();
	}
	public override bool IsAnimOk(string anim){
		return anim.Contains("flappy");
	}
	public override void OnDoor(){
		onDoor = true;
		myChar.midExplosion();
		myChar.activateBoucaneAfterBurn();
		myChar.receiveVerticalBoost(GummyStats.flappyVertical*0.33f,UnityEngine.Random.Range(22,25),false,true);
		myChar.receiveHorizontalBoost(GummyStats.flappyHorizontal*0.33f,0.5f,true);
		base.OnDoor();
	}
	void CartBoost(){
		inCart = true;
		canClick = false;
		succeeded = true;
		// Speed is captured before the cart acceleration and restored when the boost ends, so the
		// cart's extra speed is dropped. For example, speed 10 with flappyHorizontal 5 ends at 15.
		lastSpeed = myChar.generalSpeed+GummyStats.flappyHorizontal;
		HelmetWiggle();
		myChar.biancaFlames.SetActive(true);
		if(myChar.isBeast){
			myChar.biancaBlissHair.SetActive(false);
			myChar.biancaBlissHair2.SetActive(true);
		}
		myChar.playAnim("flappy",true);
		myChar.biancaCart.SetActive(true);
		pup.Tween("NoseChange",myChar.transform.DORotate(Vector3.zero,0.2f));
		
		myChar.biancaFlames.transform.localPosition = cartFlamePos;
		// The flame swells to 2.5 over 0.75 s while sliding back 160, then returns to scale 1 and
		// its cart position over 1 s.
		pup.Tween("FlameBurstScale",myChar.biancaFlames.transform.DOScale(new Vector3(2.5f,2.5f,0.03f),0.75f),myChar.biancaFlames.transform.DOScale(new Vector3(1,1,0.03f),1f).SetDelay(0.75f));
		pup.Tween("FlameBurstPos",myChar.biancaFlames.transform.DOLocalMoveX(cartFlamePos.x-160,0.75f),myChar.biancaFlames.transform.DOLocalMoveX(cartFlamePos.x,1).SetDelay(0.75f));
		tk2dSprite spr = myChar.biancaCart.GetComponent<tk2dSprite>();
		pup.Tween("veryRed",spr.DOColor(new Color(0.45f,0.1f,0.1f),2));
		Puppet.instantiate("MainCharEffects/BoucaneCart",myChar.biancaCart.transform.position+new Vector3(25,0,0)).GetComponent<ParticleSystem>().transform.SetParent(myChar.biancaCart.transform);
		GameHelper.instance.shaker.Shock(2,new Vector2(50,50),25,0.1f);
		myChar.repositionCam(myChar.defaultCamPos+new Vector2(700,-200),1,Ease.OutQuad);
		pup.WaitToDo(()=>{
			myChar.ZoomTo(0.75f,1.5f,zLock:-1);
		},30);
		GameHelper.instance.spawnParticles(MainChar.instance,"enemies/02_particles/FlappyWizAllDeadPart",0f,0f,-5f,15f,false,0);
		
		AudioController.Play("PPG_SFX_Bianca_HitBianca");
		prop = AudioController.Play("PPG_SFX_Bianca_PropulsionLoop_01");
		prop.completelyPlayedDelegate = OnPropFinish;
		// After 120 units the boost ends: speed is restored, the flames hide, the flappy game
		// closes and cart mode ends.
		pup.WaitToDo(()=>{
			GameHelper.instance.shaker.Shock(0.3f,new Vector2(25,25),9,0.1f);
			myChar.generalSpeed = lastSpeed;
			myChar.biancaFlames.SetActive(false);
			OnFinishFlappyGame();
			inCart = false;
			base.Success();
			GameHelper.instance.spawnParticles(MainChar.instance,"enemies/02_particles/FlappyKeyPart",0f,0f,-5f,15f,false,0);
		},120,"BiancaBoost");
	}
	void OnPropFinish(AudioObject audioObject)
	{
		prop = null;
	}
	void GetHurt(){
		myChar.QuitSpecial();
		// QuitSpecial runs first, then the hurt knocks the character up with vY 45 and cuts speed
		// by 4.
		myChar.vY = 45;
		myChar.midExplosion();
		GameMaster.caller.Call("Setback");
		GameHelper.instance.shaker.Shock(0.2f,new Vector2(70,0),20,0.1f);
		myChar.generalSpeed -= 4;
		canClick = false;
		myChar.OnHurt(false);
		GameHelper.instance.spawnParticles(MainChar.instance,"enemies/02_particles/FlappyKeyPart",0f,0f,-5f,15f,false,0);
		GameHelper.instance.spawnParticles(MainChar.instance,"enemies/02_particles/FlappyHelmetPart",myChar.biancaHelmet.transform.localPosition.x,myChar.biancaHelmet.transform.localPosition.y,-50,35,false,myChar.biancaHelmet.transform.rotation.z);
	}
	void HelmetWiggle(){
		// The helmet shakes for 1.5 s, then hides after 80 units in a burst of particles at its
		// own position.
		myChar.biancaHelmet.SetActive(true);
		pup.Tween("helmetWiggle",myChar.biancaHelmet.transform.DOShakeRotation(1.5f,25,10,90,true).SetEase(Ease.InBounce));
		pup.WaitToDo(()=>{
			myChar.biancaHelmet.SetActive(false);
			GameHelper.instance.spawnParticles(MainChar.instance,"enemies/02_particles/FlappyHelmetPart",myChar.biancaHelmet.transform.localPosition.x,myChar.biancaHelmet.transform.localPosition.y,-50,35,false,myChar.biancaHelmet.transform.rotation.z);
		},80);
	}

}
