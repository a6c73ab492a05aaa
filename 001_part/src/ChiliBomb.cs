/*
 * Defines a Fairy-derived bomb that reacts to the useBomb message by flying to the main character.
 * It homes in on the character under the PlayAlternative game state, then ends the chili effect,
 * pools itself and restores the Play state. OnUseBomb scales the bomb up and moves it above the
 * character. BeginCharge then flashes the sprite and installs Homein as the per-frame update.
 */
using UnityEngine;

using DG.Tweening;

public class ChiliBomb : Fairy
{
	float spdX;

	bool returning;

	protected override void OnInstantiate()
	{
		base.OnInstantiate();

		pup.Listen("useBomb", OnUseBomb);
		// Answers true to the "isThereAChiliHere" query until this bomb is pooled.
		GameMaster.caller.ListenEcho("isThereAChiliHere", Yes);
	}

	bool Yes() { return true; }

	void OnPool()
	{
		GameMaster.caller.CancelListenEcho("isThereAChiliHere", Yes);
	}

	void OnUseBomb()
	{
		AudioController.Play("BB3_SFX_Chili_Blasting");

		PuppetMaster.gameState = GameState.PlayAlternative;

		transform.Translate(0, 0, -100);

		// Clears mainUpdate after a delay of 15 on the PlayAlternative static puppet, so the
		// inherited following stops while the tweens run.
		PuppetMaster.GetStaticPuppet(GameState.PlayAlternative).WaitToDo(()=>{
			pup.SetUpdate(null, "mainUpdate");
		}, 15);

		pup.Tween("tween2", transform.DOScale(new Vector3(1.5f, 1.5f, 1), 0.2f).SetEase(Ease.OutBack));
		pup.Tween("tween", transform.DOLocalMove(MainChar.instance.transform.position + new Vector3(0, 200, -200), 0.6f).SetEase(Ease.InQuad)
			.OnComplete(BeginCharge));
	}

	void BeginCharge()
	{
		pup.Tween("tween2",
			transform.DOScale(new Vector3(1f, 1f ,1), 0.2f).SetEase(Ease.InOutSine).SetDelay(0.25f),
			spr.DOSpriteColor(new Color(1, 1, 1, 1), 0.2f).SetDelay(0.25f),

			transform.DOScale(new Vector3(2, 2 , 1), 0.1f).SetEase(Ease.OutBack).SetDelay(0.55f),
			spr.DOSpriteColor(new Color(0, 0, 0, 1), 0.1f).SetDelay(0.55f)
		);

		vX = -36;
		vY = 20;

		pup.SetUpdate(Homein, "mainUpdate");
	}

	void Homein()
	{
		transform.Translate(vX, vY, 0);
		Vector2 dir = transform.position - MainChar.instance.transform.position;
		vX -= dir.x * spdX;

		if(!returning)
		{
			spdX += 0.0001f;
			spdX *= 1.3f;

			vY *= 0.97f;

		}
		else
		{
			spdX += 0.0000002f;
			spdX *= 1.8f;

			vY *= 0.84f;
		}
		vY -= dir.y * 0.016f;
		vX *= 0.98f;
		if(Mathf.Abs(vX) < 4) vX *= 0.94f;

		if(vX > 0 && !returning)
		{
			spdX = 0;
			vY *= 0.5f;
			returning = true;
		}

		// Arriving within 90 units of the character ends the run.
		if(dir.magnitude <= 90) atDestination();
	}

	void atDestination()
	{
		MainChar.instance.EndChili();

		pup.Pool();

		PuppetMaster.gameState = GameState.Play;
	}

	protected override void OnLaunch()
	{
		base.OnLaunch();

		followFrict = 0.76f;
		followForce = 0.05f;

		dist = 150;
	}
}
