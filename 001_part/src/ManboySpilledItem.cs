/*
 * Runs one gem spilled from a broken container, from launch through bouncing to its socket on the
 * totem. SetupSpill picks the gem's sprite and launch speed, and update then pulls it down and to
 * the left until it hits the floor at y -560. BounceBack throws it back up in the comingBack
 * phase, and a gem that drifts past x -600 reports "manboyFailure" and returns to the pool. When
 * GetDestroyed runs, the gem flies to its totem anchor and is parented there. From then on it
 * reacts only to the flash and door events and adds progress to ManboyLog's totem.
 */
using UnityEngine;
using DG.Tweening;

public class ManboySpilledItem : BasicSimpleEntity
{
	float vR;
	bool comingBack;
	int myOrder;
	Transform toFollow;
	float distanceFromPos;
	string myNameNorm;
	string myNameBig;
	BlackToWhiteShaderManager sh;

	protected override void Awake()
	{
		base.Awake();
		sh = GetComponent<BlackToWhiteShaderManager>();
	}




	public override void OnInstantiate()
	{
		base.OnInstantiate();

		pup.SetUpdate(update,"mainUpdate",UpdatePhase.Update,0);
		trans.localScale = new Vector3(1,1,1);
		
		sh.BlackShader();
		pup.Tween("flash",spr.DOColor(new Color(1f,1f,1f,1f),.3f).SetEase(Ease.OutQuad));
		spr.color = new Color(1f,1f,1f,1f);
		// The gem starts black, then after one WaitToDo delay it is set and tweened to white.
		pup.WaitToDo(() => 
		{
			ColorWhite();
		},1,null,UpdatePhase.Update,0);
	}

	void ColorWhite()
	{
		spr.color = new Color(1f,1f,1f,1f);
		pup.Tween("flash",spr.DOColor(new Color(1f,1f,1f,1f),.3f).SetEase(Ease.OutQuad));
	}
	

	public override void update()
	{
		base.update();
		if(comingBack)
		{
			// On the way back, falling gems are damped by 1% per frame at timeScale 1 and pulled
			// down by 0.1 more, while rising gems lose 0.2 a frame. This is a much gentler arc
			// than the 2.2 per frame pull of the first fall.
			if(vY<0)
			{
				
				vY *= Mathf.Lerp(1f,.99f,time.timeScale);
				vY -= .1f*time.timeScale;
			}
			else
			{
				vY-=.2f*time.timeScale;
			}
			trans.Rotate(new Vector3(0,0,vR*time.timeScale));
			if(x < -600)
			{
				GameMaster.caller.Call("manboyFailure");
				pup.Pool();
			}
			vX -=.25f*time.timeScale;
		}
		else
		{
			
			vX -=.25f*time.timeScale;
			vY-=2.2f*time.timeScale;
			trans.Rotate(new Vector3(0,0,vR*time.timeScale));
			if(y<= -560)
			{
				BounceBack();

			}
		}
		// While a Door exists, every gem is pushed 6 further left each update, whatever the
		// timeScale.
		if(Door.inst != null)
		{
			vX -= 6 ;
		}

	}


	void BounceBack()
	{


		// vX depends on the gem's slot: order 2 gives 0 and order -1 gives -6. vY gets a small
		// term from x, so a gem at x -500 bounces 0.42 lower.
		vR = UnityEngine.Random.Range(-3,-6);
		vX = -4+myOrder*2;
		vY = UnityEngine.Random.Range(12f,17f)+x*.00084f;
		comingBack = true;
		AudioObject ao = AudioController.Play("PPG_SFX_Jemmica_GemHitFloor_02");
		if(ao != null)
		{
			ao.pitch = UnityEngine.Random.Range(.8f,.9f);
		}

	}

	public void dieForNothing()
	{

		Explosion exp =  Puppet.instantiate("MainCharEffects/ExplosionSmall",this.trans.position+new Vector3(0,0,-30)).GetComponent<Explosion>();
		exp.init2(1);
		GetDestroyed();
	}
	public void GetDestroyed()
	{

		AudioController.Play("BB3_SFX_Coins_Total_Pop_Up_Sound");
		sh.WhiteShader();
		pup.Tween("flash",spr.DOColor(new Color(0,0,0,1),.2f).SetEase(Ease.InQuad));
		AudioController.Play("PPG_SFX_Jemmica_GemCollect");
		// Gem n goes to the totem child named "anchor" + n, so each gem index needs a matching
		// anchor.
		toFollow = ManboyLog.instance.myTotem.transform.Find("anchor"+myOrder);
		// Only the 2D distance is used, so z never affects the flight to the anchor.
		distanceFromPos = ((Vector2)(this.trans.position - toFollow.position)).magnitude;
		this.trans.position = this.trans.position;
		// distanceFromPos shrinks to 0 over 0.4 s, and UpdatePosWhenCollection places the gem on
		// the anchor line at that distance each step. InBack easing briefly pushes the gem farther
		// out before pulling it in.
		pup.Tween("bringNearer",
		DOTween.To(()=>distanceFromPos,x=>distanceFromPos=x,0,.4f).OnComplete(CollectedFeedbackEnd)
		.SetEase(Ease.InBack).OnUpdate(UpdatePosWhenCollection),
		this.trans.DORotate(new Vector3(0,0,-360*3),1,RotateMode.FastBeyond360).SetEase(Ease.OutQuad));
		// Turning the collider off keeps a gem that is already flying to the totem from being hit
		// a second time.
		col.enabled = false;

		vR = .2f;
		this.trans.localScale = new Vector3(2.8f,2.8f,1);

		pup.Tween("pop",((trans.DOScale(new Vector3(1,1,1),.33f)).SetEase(Ease.OutQuad)));
		vX = UnityEngine.Random.Range(-10,20);
		this.trans.Translate(new Vector3(0,0,-3));
	}

	void OnEndFlash()
	{
		pup.Tween("flash",spr.DOColor(new Color(0,0,0,1),.2f).SetEase(Ease.InQuad));
	}

	void OnBeginFlash()
	{
		sh.WhiteShader();
		spr.color = new Color(0,0,0,1);
		pup.Tween("flash",spr.DOColor(new Color(1,1,1,1),.85f).SetEase(Ease.OutQuad));
	}

	void UpdatePosWhenCollection()
	{
		var vecDir = (Vector2)(toFollow.position  - trans.position);
		// When the gem is more than 500 away, the direction is skewed by 20 on x before it is
		// normalized, which bends the path.
		if(vecDir.magnitude > 500f)
		{
			vecDir += new Vector2(20,0);
		}
		var newPos = toFollow.position - (Vector3)vecDir.normalized*distanceFromPos;
		newPos.z = trans.position.z;
		this.trans.position = newPos;
	}

	void CollectedFeedbackEnd()
	{
		// Once the gem is socketed, it shows its normal sprite at unit scale and sits 0.1 in front
		// of the anchor's origin with no rotation.
		spr.SetSprite(myNameNorm);
		trans.parent = toFollow;
		trans.localScale = new Vector3(1,1,1);
		trans.localPosition = new Vector3(0,0,-.1f);
		trans.localRotation = new Quaternion();

		sh.WhiteShader();
		AudioController.Play("PPG_SFX_Jemmica_GemStoneSocket");
		pup.CancelEverything();
		
		// These listeners make the socketed gem follow the totem's flash broadcasts and leave when
		// the door explodes.
		pup.Listen("beginFlash",OnBeginFlash);
		pup.Listen("finishFlash",OnEndFlash);
		pup.Listen("doorExplosion",OnDoorExplosion);
		ManboyLog.instance.myTotem.AddProgress(myOrder);
	}

	void OnDoorExplosion()
	{
		pup.Pool();
	}

	internal void SetupSpill(int index)
	{
		myNameNorm = "en_sp_bootGummy_gem"+index;
		myNameBig = "en_sp_bootGummy_gem"+index+"_big";
		spr.SetSprite(myNameBig);

		myOrder = index;
		// Gems 0 to 4 fan out wider and faster as the index goes up (index 2 gives vY about 24 and
		// vX about 31). Any other gem flies off hard and gets order -1, which has no anchor slot.
		if(index < 5)
		{
			vY = UnityEngine.Random.Range(8,10) + index*8;
			vX = UnityEngine.Random.Range(11,13) + index*10;
		}
		else
		{
			vY = UnityEngine.Random.Range(25,35);
			vX = UnityEngine.Random.Range(25,35) - vY*.1f;
			myOrder = -1;
		}
		vR = UnityEngine.Random.Range(3,6);
		comingBack = false;
		col.enabled = false;
		// The collider is switched on again only after an 8-unit WaitToDo delay, so a freshly
		// spilled gem can't be collected at once.
		pup.WaitToDo(()=>
		{
			col.enabled = true;
		},8,null,UpdatePhase.Update,0);
	}

}
