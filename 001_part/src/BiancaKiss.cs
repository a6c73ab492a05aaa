using UnityEngine;

/// <summary>
/// A kiss blown during the Bianca chase: it crosses the screen leftwards at speed and hurts the
/// hero it touches (colIdentity "biancaHurt"); like any enemy it goes once past the left side.
/// </summary>
public class BiancaKiss : BasicEnemy
{
	public float speed = 22;

	public override void OnInstantiate()
	{
		base.OnInstantiate();
		colIdentity = "biancaHurt";
		doesntGiveMoney = true;
		resetSpeed(GameHelper.instance.generalSpeed - speed);
	}
}
