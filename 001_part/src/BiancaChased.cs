/*
 * Runs a chase enemy that hops to x 1550, then drifts back toward the player at a growing speed,
 * fires a fan of kiss projectiles on its first entry, and ends either smashed by the player or by
 * the flappy game being cleared. OnInstantiate resets all state and calls StartPosition, which
 * spins the body and calls Jump; the jump tween's completion calls MoveForwardIn, which enables
 * the collider and sets movingTowardPlayer, so update starts driving vX. The GameMaster "Setback"
 * and "EndBianca" events raise setbackSpeed to push it away again. OnPool removes those listeners
 * and, unless a clear already did so, raises FinishFlappyGame.
 */
using DG.Tweening;
using UnityEngine;

public class BiancaChased : BasicEnemy
{
	private float startingY;

	private bool movingTowardPlayer;

	private float increaseSpdBag;

	[SerializeField]
	private Transform shakeMeToday;

	private Transform contShaker;

	private MeshRenderer rideRenderer;

	private MeshRenderer wizRenderer;

	private tk2dSpriteAnimator wizAnim;

	private Transform cartFlame;

	private bool slowed;

	private bool initial;

	private bool finishing;

	private int wentWhere;

	private bool lastHitSuccess;

	private Vector3 moveTo;

	private float setbackSpeed;

	private float speedIncrease;

	public static BiancaChased instance;

	private bool fleeing;

	private GameObject tempCart;

	protected override void Awake()
	{
		base.Awake();
		doesntGiveMoney = true;
		// A separate holder object; SetShakeCont later reparents this enemy under it, and OnPool
		// hangs it back under this enemy.
		contShaker = new GameObject().transform;
		contShaker.name = "SpecialGummyContainerForShake";
		wizAnim = trans.Find("inside").GetComponent<tk2dSpriteAnimator>();
		wizRenderer = trans.Find("inside").GetComponent<MeshRenderer>();
		rideRenderer = trans.Find("inside/cart").GetComponent<MeshRenderer>();
	}

	public override void OnInstantiate()
	{
		base.OnInstantiate();
		spr.enabled = true;
		// Deferred through WaitToDo with zero delay; the name lets cancelAllListener drop it if
		// the enemy is cleared first.
		pup.WaitToDo(SetShakeCont, 0, "SetShakeCont");
		speedIncrease = 0f;
		setbackSpeed = 0f;
		wentWhere = 0;
		increaseSpdBag = 0f;
		// Must be true before StartPosition so that Jump takes its first-entry path to x 1550.
		initial = true;
		StartPosition();
		slowed = false;
		movingTowardPlayer = false;
		finishing = false;
		lastHitSuccess = false;
		wizAnim.Play("knockOffKey");
		cartFlame = trans.Find("inside/cart/FlameContainer");
		cartFlame.gameObject.SetActive(false);
		wizRenderer.enabled = true;
		isDead = false;
		// After 28 frames the flame shows and the fake cart spawned by Jump is pooled.
		pup.WaitToDo(SpawnChest, 28);
		base.transform.parent = null;
		pup.Listen("ClearFlappyGame", ClearFlappy);
		GameMaster.caller.Listen("Setback", OnSetback);
		instance = this;
		fleeing = false;
		GameMaster.caller.Listen("EndBianca", OnEndBianca);
		GameHelper.instance.spawnParticles(trans, "enemies/02_particles/FlappyGooglesPart", 0f, 129f, 0f, 12f, false);
	}

	private void OnEndBianca()
	{
		// Eases setbackSpeed to 15 over 1.5 seconds; in update that term is added to vX and works
		// against increaseSpdBag.
		pup.Tween("setback", DOTween.To(() => setbackSpeed, delegate(float x)
		{
			setbackSpeed = x;
		}, 15f, 1.5f).SetEase(Ease.InOutSine));
	}

	private void OnSetback()
	{
		// Restarts the acceleration and halves the speed built up so far, and fleeing stops any
		// new build-up in update.
		speedIncrease = 0f;
		increaseSpdBag *= 0.5f;
		setbackSpeed = 10f;
		fleeing = true;
		ReturnSetback();
	}

	private void ReturnSetback()
	{
		pup.Tween("setback", DOTween.To(() => setbackSpeed, delegate(float x)
		{
			setbackSpeed = x;
		}, 15f, 1.5f).SetEase(Ease.InOutSine));
	}

	private void SetShakeCont()
	{
		contShaker.parent = null;
		contShaker.localPosition = Vector3.zero;
		contShaker.rotation = default(Quaternion);
		myTrans.parent = contShaker;
	}

	private void MoveForwardIn()
	{
		wizAnim.Play("biancaFlee");
		// The first entry waits 75 frames before moving and starts the kiss attack at frame 17;
		// later entries move at once.
		if (initial)
		{
			col.enabled = true;
			pup.WaitToDo(delegate
			{
				movingTowardPlayer = true;
			}, 75, "movingForward");
			pup.WaitToDo(Kiss, 17, "startKiss");
			// Every completed clip brings the animator back to the flee clip through
			// FinishedKissing.
			wizAnim.AnimationCompleted = FinishedKissing;
			initial = false;
		}
		else
		{
			movingTowardPlayer = true;
			col.enabled = true;
		}
	}

	private void Kiss()
	{
		AudioController.Play("PPG_SFX_Bianca_EnterPowerUp2_03");
		wizAnim.Play("startKiss");
		pup.WaitToDo(Kisses, 5);
	}

	private void Kisses()
	{
		int kissesLeft = 5;
		pup.WaitToDo(delegate
		{
			GameMaster.caller.Call("beginKiss");
		}, 35);
		// Five kisses with kissesLeft 4..0 give base vertical aims of 9, 3, -3, -9 and -15 before
		// jitter, a downward-leaning fan.
		while (kissesLeft-- > 0)
		{
			BiancaFirstKiss kiss = Puppet.instantiate("enemies/BiancaFirstKiss").GetComponent<BiancaFirstKiss>();
			// Each kiss starts 93 units left of and 8 below the enemy; its x aim of -7 to -18
			// always points left, and after normalizing it is scaled to a speed of 14 to 20.
			kiss.transform.position = base.transform.position + new Vector3(-93f, -8f, -0.1f);
			Vector2 normalized = new Vector2(Random.Range(-7f, -18f), kissesLeft * 6 - 15 + Random.Range(-2.5f, 2.5f)).normalized;
			normalized *= Random.Range(14f, 20f);
			kiss.Shoot(normalized.x, normalized.y);
		}
	}

	private void FinishedKissing(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
	{
		wizAnim.Play("biancaFlee");
		// Reassigns the same handler so the flee clip follows every completed clip, not just the
		// first.
		wizAnim.AnimationCompleted = FinishedKissing;
	}

	private void StartPosition()
	{
		col.enabled = false;
		movingTowardPlayer = false;
		// On the first call from OnInstantiate, initial is still true, so the player's flappy
		// animation is skipped.
		if (!initial && MainChar.instance.currentState is MainCharStateBianca)
		{
			MainChar.instance.playAnim("flappy", true);
		}
		KickBack();
		GameHelper.instance.shaker.Shock(0.2f, new Vector2(18f, 18f), 9, 0.1f);
		MainChar.instance.receiveHorizontalBoost(GummyStats.flappyHorizontal * 0.5f, 0.33f, true);
		pup.CancelTween("ecrase");
	}

	private void DestroyFakeCart()
	{
		if (tempCart != null)
		{
			tempCart.GetComponent<Puppet>().Pool();
		}
	}

	public override void getSmashed()
	{
		MainChar.instance.zoomLocked = false;
		col.enabled = false;
		movingTowardPlayer = false;
		GameHelper.instance.shaker.Shock(0.3f, new Vector2(25f, 25f), 9, 0.1f);
		MainChar.instance.UnFocusOnBurrito(1.5f, 2f, 3f);
		MainChar.instance.SlowMoInstant(0.9f, 1, 0.1f);
		MainChar.instance.midExplosion();
		// Only reports success when the player is still in the Bianca state.
		if (MainChar.instance.currentState is MainCharStateBianca)
		{
			MainChar.instance.currentState.Success();
		}
		// Read by OnPool, which then calls FinishFlappyGame at once instead of after a delay.
		lastHitSuccess = true;
		MissionMaster2.Call("gumdalfSuccess");
		Puppet.instantiate("enemies/02_particles/flappyPartGummy", base.transform.position).GetComponent<EnemyVictim>().Start2(false);
		GameHelper.instance.spawnParticles(trans, "enemies/02_particles/FlappyKeyPart", 59f, -113f, 0f, 12f, false);
		pup.Pool();
	}

	public override void die()
	{
		// Drops the pending 75-frame step so movingTowardPlayer is not set after death.
		pup.CancelWaitToDo("movingForward");
		base.die();
	}

	public override void dieForNothing()
	{
		pup.CancelWaitToDo("movingForward");
		base.dieForNothing();
	}

	private void KickBack()
	{
		base.transform.rotation = default(Quaternion);
		// The spin and Jump both last 0.5 seconds, so the body lands upright as the jump ends.
		pup.Tween("newShake", base.transform.DORotate(new Vector3(0f, 0f, -360f), 0.5f, RotateMode.FastBeyond360).SetEase(Ease.OutSine).OnComplete(finishKickBack));
		Jump();
	}

	private void finishKickBack()
	{
		base.transform.rotation = default(Quaternion);
	}

	private void FindNewYIn()
	{
	}

	private void Jump()
	{
		float targetY;
		// upY is 275 to 425 above the current height and downY is 175 to 275 below it; wentWhere
		// counts net moves up minus down.
		float upY = y + Random.Range(275, 425);
		float downY = y - Random.Range(175, 275);
		if (initial)
		{
			// On the first entry it rises by 450 but never above 1500.
			targetY = Mathf.Min(1500f, y + 450f);
			moveTo = new Vector3(1550f, targetY, base.transform.position.z);
		}
		else if (wentWhere == 2)
		{
			targetY = downY;
		}
		else if (wentWhere == -2)
		{
			targetY = upY;
		}
		else if (Random.value > 0.5f)
		{
			targetY = downY;
			if (targetY <= 100f)
			{
				wentWhere++;
				targetY = upY;
			}
			else
			{
				wentWhere--;
			}
		}
		else
		{
			targetY = upY;
			if (targetY >= 1600f)
			{
				wentWhere--;
				targetY = downY;
			}
			else
			{
				wentWhere++;
			}
		}
		// Arcs 100 above the higher end. For y 500 and target 800 the peak is 900: 0.15 s up, then
		// 0.35 s down after a 0.15 s delay, matching the 0.5 s move in x.
		float peakY = Mathf.Max(targetY, y) + 100f;
		pup.Tween("jump", base.transform.DOMoveX(1550f, 0.5f).SetEase(Ease.Linear).OnComplete(MoveForwardIn), base.transform.DOMoveY(peakY, 0.15f).SetEase(Ease.OutQuad), base.transform.DOMoveY(targetY, 0.35f).SetEase(Ease.InQuad)
			.SetDelay(0.15f));
		// The punches start at 0.55 s, just after the 0.5 s jump lands.
		pup.Tween("cartImpactPos", base.transform.DOPunchPosition(new Vector3(25f, -25f, 0f), 0.4f).SetDelay(0.55f));
		pup.Tween("cartImpactRot", base.transform.DOPunchRotation(new Vector3(0f, 0f, -10f), 0.35f).SetDelay(0.55f));
		// The fake cart copies the jump at a fixed offset of 13.9 right and 108.4 below, peaking
		// 150 below the enemy's peak.
		tempCart = Puppet.instantiate("enemies/BiancaCart", new Vector3(base.transform.position.x + 13.9f, base.transform.position.y - 108.4f, base.transform.position.z - 0.6f));
		pup.Tween("tempCartTranslation", tempCart.transform.DOMoveX(1563.9f, 0.5f).SetEase(Ease.Linear), tempCart.transform.DOMoveY(peakY - 150f, 0.15f).SetEase(Ease.OutQuad), tempCart.transform.DOMoveY(targetY - 108.4f, 0.35f).SetEase(Ease.InQuad)
			.SetDelay(0.15f));
		pup.Tween("tempCartRotation", tempCart.transform.DORotate(new Vector3(0f, 0f, -360f), 0.5f, RotateMode.FastBeyond360).SetEase(Ease.OutSine));
	}

	private void SpawnChest()
	{
		DestroyFakeCart();
		cartFlame.gameObject.SetActive(true);
		// The flame starts with zero width 100 units further right, then slides to local x -170
		// while widening to full scale over 0.2 s.
		cartFlame.transform.localScale = new Vector2(0f, cartFlame.transform.localScale.y);
		cartFlame.transform.position += new Vector3(100f, 0f);
		pup.Tween("flamePlacement", cartFlame.DOLocalMoveX(-170f, 0.2f));
		pup.Tween("flameBurst", cartFlame.DOScaleX(1f, 0.2f));
	}

	public override void update()
	{
		base.update();
		if (!isDead)
		{
			// Scrolls with the world even before moving toward the player, scaled to 60 fps
			// frames.
			x += GameHelper.instance.generalSpeed * Time.smoothDeltaTime * 60f * time.timeScale;
		}
		if (movingTowardPlayer)
		{
			// Moving left comes from increaseSpdBag and pushing right from setbackSpeed.
			vX = 0f - increaseSpdBag + setbackSpeed;
			if (!fleeing)
			{
				increaseSpdBag += speedIncrease * Time.smoothDeltaTime * 60f;
				// The per-frame step grows linearly and then by 0.6 percent, so the approach keeps
				// speeding up until a setback.
				speedIncrease += 0.00066f;
				speedIncrease *= 1.006f;
			}
		}
		else
		{
			vX = 0f;
		}
		if (movingTowardPlayer)
		{
			// The player's vertical speed is folded into the offset, and vertical distance is then
			// weighted double above and 1.5 times below, so the proximity test favors horizontal
			// closeness.
			Vector2 fromHero = base.transform.position - MainChar.instance.transform.position + new Vector3(0f, MainChar.instance.vY);
			if (fromHero.y > 0f)
			{
				fromHero.y *= 2f;
			}
			else
			{
				fromHero.y *= 1.5f;
			}
			if (fromHero.x < 100f && fromHero.x > 0f)
			{
				// While the enemy is less than 100 units ahead of the player it is pushed back a
				// little more each frame.
				setbackSpeed += 0.015f;
			}
			// The camera focus is triggered at most once per spawn because slowed is never reset
			// after instantiation, and never after a clear has begun.
			if (fromHero.magnitude < 560f && fromHero.x < 350f && fromHero.x > -100f && !slowed && !finishing)
			{
				slowed = true;
				MainChar.instance.zoomLocked = false;
				MainChar.instance.FocusOnBurrito(1f, 0.2f);
			}
		}
		if (x > 2000f)
		{
			pup.Pool();
		}
	}

	private void ClearFlappy()
	{
		cancelAllListener();
		// finishing here both blocks the camera focus and keeps OnPool from scheduling another
		// FinishFlappyGame.
		movingTowardPlayer = true;
		finishing = true;
		// When the enemy is behind the player no exit tween is started.
		if (x > MainChar.instance.x)
		{
			pup.Tween("newPos", base.transform.DOMoveX(x + 1200f, 2f).SetEase(Ease.InQuad).OnComplete(delegate
			{
				GameMaster.caller.Call("FinishFlappyGame");
				pup.Pool();
			}));
		}
	}

	private void cancelAllListener()
	{
		pup.CancelTween("newPos");
		pup.CancelTween("newShake");
		pup.CancelTween("gotoPosition");
		pup.CancelWaitToDo("SetShakeCont");
		pup.CancelWaitToDo("movingForward");
		pup.CancelWaitToDo("FindingNewYSoon");
		pup.CancelListen("ClearFlappyGame", ClearFlappy);
	}

	private void OnPool()
	{
		pup.CancelTween("setback");
		GameMaster.caller.CancelListen("Setback", OnSetback);
		GameMaster.caller.CancelListen("EndBianca", OnEndBianca);
		if (lastHitSuccess)
		{
			GameMaster.caller.Call("FinishFlappyGame");
		}
		else if (!finishing)
		{
			// Scheduled on the main character's Puppet, so it is outside the cancellations made on
			// this enemy's Puppet below.
			MainChar.instance.GetComponent<Puppet>().WaitToDo(delegate
			{
				GameMaster.caller.Call("FinishFlappyGame");
			}, 60, "finishFlappy");
		}
		cancelAllListener();
		base.transform.rotation = default(Quaternion);
		// Hangs the shake holder back under this enemy, the reverse of SetShakeCont.
		contShaker.parent = myTrans;
		DestroyFakeCart();
	}
}
