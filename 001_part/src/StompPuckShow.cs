/*
 * Animates a stomp pickup: Go parents it to the camera and flies it to a jittered spot, then
 * PopMe2 sends it toward (-1000, 200), gives giveStomp to the HUD on arrival, shrinks it and pools
 * it, and later lets the level finish if no "aBagThere" echo answers.
 */
using DG.Tweening;
using UnityEngine;

public class StompPuckShow : CashBag
{
	public float giveStomp;
	protected override void PopMe2()
	{
		transform.localScale = new Vector3(1,1,1);
		spr.color = new Color(0,0,0,1);

		pup.Tween("tween",
			transform.DOLocalMove(new Vector3(-1000,  200, 10), 0.3f).SetEase(Ease.InSine).OnComplete(fajitaAtDestination)
		);

		pup.Tween("ScaleDown",
			trans.DOScale(new Vector3(0.5f, 0.5f,1), 0.3f).SetEase(Ease.InBack,5).OnComplete(PopMe3)
		);


		GameMaster.allPlaysPuppet.WaitToDo(() =>
			{
				GameMaster.caller.CancelListenEcho("aBagThere",onBagThere);
				if(!GameMaster.caller.Echo("aBagThere"))
				{
					GameHelper.instance.canFinish = true;
					GameMaster.caller.Call("canFinish");
				}
			}, 40);
	}
	void fajitaAtDestination ()
	{
		pup.Pool();
		MainChar.instance.sompHudFeedback(giveStomp);
	}
	public override void Go()
	{

		// Parenting first makes the local move below relative to the camera.
		transform.parent = GameHelper.instance.camera.transform;
		Vector3 spot = posToGo;
		spot.x += Random.Range(-100,100);
		spot.y += Random.Range(-100,100);
		spot.z = 300;
		pup.Tween("MoveCenter",
			trans.DOLocalMove(spot, 0.7f).SetEase(Ease.OutBack,2.1f).OnComplete(PopMe2),
			transform.DORotate(new Vector3(0,0,-560),1f, RotateMode.FastBeyond360)
		);
	}
	protected void PopMe3()
	{
		
		poolMe();
	}

	
}
