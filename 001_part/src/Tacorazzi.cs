/*
 * Drives the Tacorazzi fairy through two modes chosen by pup events. On "UseTacorazzi" it moves to
 * stageSymb, switches the music, picks a point on the current ring opponent, and runs per-update
 * loops. These loops turn it toward that point, float it toward a toFollow object that is moved to
 * random places, and emit Concentrique rings aimed at the point. On "paparazziPlease", if it is
 * visible, it cancels everything, spends one paparazziPepper and grows. After a wait it shrinks
 * while lunging to a spot beside MainChar, then explodes and destroys itself. "LaunchBegin"
 * cancels pup work but keeps the paparazzi listener.
 */
using DG.Tweening;
using UnityEngine;

public class Tacorazzi : Fairy
{
	public float speedX = 1f;

	public float amplitudeX = 5f;

	private float phaseX = 5f;

	private float phaseY = 5f;

	public float startPhaseX = 5f;

	public float startPhaseY = 5f;

	public float speedY = 1f;

	public float amplitudeY = 5f;

	private Transform targetToFlash;

	public static bool ready;

	private int concentriqueCooldown;

	private Transform concentriqueFocus;

	private float scale;

	protected override void OnInstantiate()
	{
		base.OnInstantiate();
		ready = true;
		pup.Listen("UseTacorazzi", OnUseMe);
		pup.Listen("LaunchBegin", OnLaunch);
		pup.Listen("paparazziPlease", OnPaparazzi);
	}

	private void OnPaparazzi()
	{
		// The null check catches an object Unity has already destroyed; a hidden fairy ignores the
		// event.
		if (this != null && GetComponent<Renderer>().enabled)
		{
			time.FinishTimeScale();
			AudioController.GetCurrentMusic().FadeOut(0.2f);
			PuppetMaster.gameState = GameState.PlayAlternative;
			pup.CancelEverything();
			AudioController.Play("PPG_Chiruo_Ronron");
			SaveObject.Get<Progress>().paparazziPepper--;
			// Moving 100 units toward negative z brings the fairy in front of other sprites during
			// the sequence.
			transform.Translate(0f, 0f, -100f);
			pup.Tween("tween2", transform.DOScale(new Vector3(2f, 2f, 1f), 0.2f).SetEase(Ease.OutBack));
			Debug.DrawLine(transform.position, MainChar.instance.transform.position + new Vector3(150f, 0f, -10f), Color.red, 10f);
			pup.WaitToDo(OnPaparazzi2, 25);
		}
	}

	private void OnPaparazzi2()
	{
		// Ease.InBack with overshoot 3 pulls the fairy back before it rushes to the point 150
		// units right of MainChar, while it shrinks back to scale 1.
		pup.Tween("tween", transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f).SetEase(Ease.InOutSine), transform.DOMove(MainChar.instance.transform.position + new Vector3(150f, 0f, -10f), 0.3f).OnUpdate(UpdateTarget)
			.SetEase(Ease.InBack, 3f)
			.OnComplete(ExplodeBoom));
	}

	private void UpdateTarget()
	{
		Debug.DrawLine(transform.position, MainChar.instance.transform.position + new Vector3(150f, 0f, -10f), Color.green);
	}

	private void ExplodeBoom()
	{
		AudioController.Play("BB3_SFX_Bomb_Squash");
		Puppet.instantiate("MainCharEffects/ExplosionTaco", transform.position - new Vector3(0f, 0f, 40f)).transform.parent = GameHelper.instance.levelContainer;
		PuppetMaster.gameState = GameState.Play;
		GameMaster.caller.Call("DestroyConcentrique");
		// DestroyImmediate removes the object within this callback instead of at the end of the
		// frame.
		Object.DestroyImmediate(gameObject);
	}

	private void OnLaunch()
	{
		pup.CancelEverything();
		// The paparazziPlease listener is registered again right after CancelEverything, so it is
		// still handled after launch.
		pup.Listen("paparazziPlease", OnPaparazzi);
		transform.parent = GameObject.Find("stageSymb").transform;
	}

	private void OnUseMe()
	{
		transform.parent = GameObject.Find("stageSymb").transform;
		dist = 0f;
		AudioController.GetCurrentMusic().FadeOut(0.2f);
		if (GameHelper.instance.portalLoop != null)
		{
			GameHelper.instance.portalLoop.FadeOut(0.2f);
		}
		AudioObject audioObject = AudioController.PlayMusic("PPG_BGM_chiru", 1f, 0.2f);
		if (audioObject != null)
		{
			audioObject.FadeIn(0.5f);
		}
		AudioController.Play("PPG_SFX_Chiru_Chiru_01");
		targetToFlash = BasicRingOpponent.inst.GetComponentInChildren<FakeCollider>().transform;
		if (BasicRingOpponent.inst is HimOpponent)
		{
			targetToFlash = BasicRingOpponent.inst.transform.Find("36_86");
		}
		pup.SetUpdate(faceTheOpponent, "update2");
		// Makes a fresh empty object at the fairy's own position to act as the follow target that
		// FloatAround steers toward.
		toFollow = new GameObject().transform;
		toFollow.parent = transform.parent;
		toFollow.position = transform.position;
		followFrict = 0.86f;
		followForce = 0.024f;
		floatMult = 0.25f;
		pup.CancelTween("followFrict");
		pup.SetUpdate(FloatAround, "mainUpdate");
		PutInPosition();
		CommenceFocus();
		// Zeroes the velocity so motion from earlier movement does not carry into the floating.
		vX = (vY = 0f);
	}

	private void FloatAround()
	{
		// Each update adds 0.03 toward toFollow and then damps by 0.98. Along a steady direction
		// the speed settles near 0.0294 / 0.02 = 1.47 units per update, with the sine and cosine
		// wobble added on top.
		phaseX += speedX;
		phaseY += speedY;
		Vector2 normalized = (toFollow.position - transform.position).normalized;
		vX += 0.03f * normalized.x;
		vY += 0.03f * normalized.y;
		vX *= 0.98f;
		vY *= 0.98f;
		transform.position += new Vector3(vX, vY);
		transform.position += new Vector3(Mathf.Sin(startPhaseX + phaseX) * amplitudeX, Mathf.Cos(startPhaseY + phaseY) * amplitudeY, 0f);
	}

	private void PutInPosition()
	{
		concentriqueFocus = targetToFlash;
		// followForce starts slightly negative and ramps to 0.02 over 1 s, while the fairy eases
		// to (155, -130) over 0.77 s.
		followForce = -0.002f;
		pup.Tween("tweenFrict", DOTween.To(() => followForce, delegate(float x)
		{
			followForce = x;
		}, 0.02f, 1f));
		pup.Tween("placeMe", transform.DOMove(new Vector3(155f, -130f, transform.position.z), 0.77f).SetEase(Ease.InOutQuad));
	}

	private void CommenceFocus()
	{
		scale = 30f;
		pup.SetUpdate(ConcentriqueUpdate, "concentrique");
		pup.WaitToDo(ChangePositionLoop, 20, "changePos");
	}

	private void ChangePositionLoop()
	{
		ChangePosition2();
		// Re-arms itself under the same "changePos" key with a random delay of 30 to 129.
		pup.WaitToDo(ChangePositionLoop, Random.Range(30, 130), "changePos");
	}

	private void ChangePosition2()
	{
		followForce = -0.0005f;
		pup.Tween("tweenFrict", DOTween.To(() => followForce, delegate(float x)
		{
			followForce = x;
		}, 0.0001f, 1f));
		// The integer Random.Range excludes its max, so x lies in 50..299.
		toFollow.position = new Vector3(Random.Range(50, 300), Random.Range(50, -300), toFollow.position.z);
	}

	private void ConcentriqueUpdate()
	{
		// Post-decrement means the test sees 10, 9, ... 0 and then -1. After a reset a ring spawns
		// every 12th update; the first one spawns on the second update.
		if (concentriqueCooldown-- < 0)
		{
			concentriqueCooldown = 10;
			// Subtracting (0, 0, -10) places the ring 10 units further along positive z than the
			// fairy.
			Concentrique ring = Puppet.instantiate("MainCharEffects/Concentrique", transform.position - new Vector3(0f, 0f, -10f)).GetComponent<Concentrique>();
			ring.toConcentrateOn = concentriqueFocus;
			ring.startingPoint = transform;
			ring.Instantiate2();
			pup.Tween("scale", transform.DOScale(1.15f, 0.1f).SetEase(Ease.OutQuad), transform.DOScale(1f, 0.1f).SetEase(Ease.InQuad).SetDelay(0.1f));
		}
	}

	private void faceTheOpponent()
	{
		Vector2 toTarget = targetToFlash.position - transform.position;
		// For a target straight above, the angle is 90°, and the fairy turns only half of that, to
		// 45°.
		float angle = Mathf.Atan2(toTarget.normalized.y, toTarget.normalized.x) * 57.29578f;
		transform.rotation = Quaternion.AngleAxis(angle * 0.5f, Vector3.forward);
	}

	private void Flash()
	{
		pup.Tween("scale", transform.DOScale(1.25f, 0.06f).SetEase(Ease.OutQuad), transform.DOScale(1f, 0.2f).SetEase(Ease.InQuad).SetDelay(0.07f));
		Concentrique ring = Puppet.instantiate("MainCharEffects/Concentrique", transform.position).GetComponent<Concentrique>();
		ring.isSuper = true;
		ring.scale = scale;
		ring.toConcentrateOn = concentriqueFocus;
		ring.Instantiate2();
		// The ring scale starts at 30 from CommenceFocus and drops by 3 per flash (30, 27 ... 9,
		// 6), then stays at 6.
		if (scale > 6f)
		{
			scale -= 3f;
		}
	}

	private void ChangePosition()
	{
		followForce = -0.002f;
		pup.Tween("tweenFrict", DOTween.To(() => followForce, delegate(float x)
		{
			followForce = x;
		}, 0.02f, 1f));
		toFollow.position = new Vector3(Random.Range(150, 400), Random.Range(50, -300), toFollow.position.z);
	}

	protected override void OnDestroyFairies()
	{
		// While MainChar is in paparazzi mode, the base fairy removal is skipped and this fairy
		// stays.
		if (!MainChar.instance.isPaparazzi)
		{
			base.OnDestroyFairies();
		}
	}
}
