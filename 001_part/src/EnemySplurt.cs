using UnityEngine;

/// <summary>
/// The burst of candy left where an enemy explodes: it drifts sideways at vX while the world
/// scrolls under it, and goes once its particles are done.
/// </summary>
public class EnemySplurt : BasicSimpleEntity
{
	public int lifeFrames = 90;

	public override void OnInstantiate()
	{
		base.OnInstantiate();
		vX = Random.Range(-4f, 4f);
		vY = 0;
		pup.WaitToDo(pup.Pool, lifeFrames, "splurtLife");
	}

	public override void update()
	{
		base.update();
		x -= GameHelper.instance.generalSpeed * GameHelper.timeTimeScale;
	}
}
