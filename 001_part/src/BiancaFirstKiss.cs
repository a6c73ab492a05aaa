using UnityEngine;

/// <summary>
/// One of the fan of kisses Bianca blows as the chase starts: shot with an on-screen speed, it
/// keeps it across the screen while its climb or fall dies away.
/// </summary>
public class BiancaFirstKiss : BiancaKiss
{
	public void Shoot(float speedX, float speedY)
	{
		resetSpeed(GameHelper.instance.generalSpeed + speedX);
		vY = speedY;
	}

	public override void update()
	{
		vY *= 0.97f;
		base.update();
	}
}
