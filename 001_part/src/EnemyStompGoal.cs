/*
 * Runs a stomp-sequence enemy. It tweens out to 1200 past MainChar and falls until y reaches -625,
 * then moves toward MainChar on each stompInput in step with the stomp count. lastStomp snaps it
 * onto MainChar and clears invincible, and SucceedStomp kills it. If invincible is still set when
 * the fail timer ends, OnFailStompGame sends it away. The static goingAway, shared by every
 * instance, blocks approach and lastStomp handling once set.
 */
using UnityEngine;
using DG.Tweening;

public class EnemyStompGoal : BasicEnemy
{
	float	targetX = 1200;
	float	travelTime=1.3f;

	float	onStompSlowdownNumber;
	float	gummyAccel;

	public static bool goingAway;
	
	public override void OnInstantiate()
	{
		base.OnInstantiate();

		pup.Listen("SucceedStomp",die);
		GameMaster.caller.Listen("stompInput",GetCloserOnMainCharStomp);
		GameMaster.caller.Listen("lastStomp",OnLastStomp);

		gummyAccel=0;

		col.enabled = false;

		goingAway=false;

		pup.WaitToDo(()=> { col.enabled = true; }, 7);

		// travelTime stays exactly 1 until OnEndOfScreen runs; GetCloserOnMainCharStomp and
		// OnCheckHitGround both test for that value.
		travelTime=1;

		targetX=1200;

		pup.Tween("posX",transform.DOMoveX(MainChar.instance.transform.position.x+targetX,1.3f)
						.SetEase(Ease.OutSine)
						.OnComplete(OnEndOfScreen));

		// Integer Random.Range excludes the max, so this subtracts 5 or 6.
		vY=MainChar.instance.vY-Random.Range(5,7);
		pup.SetUpdate(OnCheckHitGround,"CheckHitGround");

		invincible=true;
		pup.WaitToDo(OnFailStompGame,330,"FailStompGame");

		playAnim("cactusAirTime",true);
	}

	void OnEndOfScreen()
	{
		travelTime=0.8f;

		// Each approach step lasts travelTime, which eases from 0.8 down to 0.2 over one second,
		// so later stomps pull it in faster.
		pup.Tween("travelTime",DOTween.To(()=>travelTime,x=> travelTime=x, 0.2f,1).SetEase(Ease.OutSine));

		pup.WaitToDo(SpawnCash,Random.Range(5,25));
	}

	void SpawnCash()
	{
		pup.Tween("posY",transform.DOMoveY(-150,0.3f)
						.SetEase(Ease.OutSine)
						.OnComplete(SpawnCash2));

		anim.Stop();
		isGroundEnemy=false;
	}

	void SpawnCash2()
	{
		Puppet.instantiate("enemies/PricklyCash",transform.position+new Vector3(0,50,-10));

		vY=3;
		pup.SetUpdate(OnCheckHitGround,"CheckHitGround");
	}

	void OnLastStomp()
	{
		if(goingAway==true)
			return;

		pup.Tween("posX",transform.DOMoveX(MainChar.instance.transform.position.x,0.15f)
						.SetEase(Ease.OutSine));

		invincible=false;
		col.enabled = true;
	}

	void OnFailStompGame()
	{
		if(invincible==false)
			return;

		goingAway=true;

		GameMaster.caller.CancelListen("stompInput",GetCloserOnMainCharStomp);

		pup.Tween("posX",transform.DOMoveX(x+1500,1.4f)
						.SetEase(Ease.InQuad)
						.OnComplete(()=> { pup.Pool();
											MissionMaster2.Call("PricklyNotCaught2");}));
	}

	void OnPool()
	{
		goingAway=true;
	}

	void GetCloserOnMainCharStomp()
	{
		if(goingAway==true || travelTime==1)
			return;

		gummyAccel=0;

		// The cast keeps the ratio fractional; e.g. 3 of 6 stomps gives t = 0.5, so with targetX
		// 1200 and MainChar at 0 the target is 600.
		float newDistance=Mathf.Lerp(targetX,MainChar.instance.transform.position.x, (float)MainCharStateInfiniteStomp.curNumStomp/MainCharStateInfiniteStomp.numStompToWin);

		pup.Tween("posX",transform.DOMoveX(newDistance,travelTime)
						.SetEase(Ease.InOutSine));
	}

	public override void update()
	{
		base.update();

		x+=GameHelper.instance.generalSpeed * Time.smoothDeltaTime / 0.016666f * time.timeScale;
		vX=1;
	}

	void OnCheckHitGround()
	{
		vY-=1.23f;
		if(y<=-625)
		{
			y=-625;
			vY=0;

			isGroundEnemy=true;
			playAnim("cactusRun",true);

			pup.CancelUpdate("CheckHitGround");

			// Landing before the outward tween ends cuts that tween short and starts the approach
			// phase at once.
			if(travelTime==1)
			{
				pup.CancelTween("posX");
				OnEndOfScreen();
			}
		}
	}

	void OnCheckHitGround2()
	{
		vY -= 3f;

		if(y<=-625)
		{
			y=-625;
			vY=0;

			isGroundEnemy=true;
			playAnim("cactusRun",true);

			pup.CancelUpdate("CheckHitGround");
		}

	}

	public override void die()
	{
		GameMaster.caller.CancelListen("stompInput",GetCloserOnMainCharStomp);
		GameHelper.instance.shaker.Shock (1f, new Vector2 (45f, 45f), 9, .1f);
		base.die();
	}
}
