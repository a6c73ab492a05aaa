using UnityEngine;

/// <summary>
/// A log thrown over the cookinator's head: it comes from behind towards the height the
/// cookinator waits at (yToAim) and crosses the hero. While it passes the hero's mouth it can
/// be caught; a log that gets past uncaught is a miss.
/// </summary>
public class KirbyToCatch : BasicSimpleEntity
{
	/// <summary>The height that thrown logs fly to; the cookinator sets it once in place.</summary>
	public static float yToAim;

	/// <summary>How far before and after the hero a log can be caught.</summary>
	public float reach = 120;

	bool catchable;

	bool eaten;

	bool missed;

	public override void OnInstantiate()
	{
		base.OnInstantiate();
		catchable = false;
		eaten = false;
		missed = false;
		vX = Random.Range(14f, 18f);
		vY = 0;
	}

	public override void update()
	{
		base.update();
		if (eaten || missed)
		{
			return;
		}
		// The log eases towards the aimed height on its way.
		y = Mathf.Lerp(y, yToAim, 0.08f);
		MainCharStateKirby state = MainChar.instance.currentState as MainCharStateKirby;
		if (state == null)
		{
			return;
		}
		float ahead = x - MainChar.instance.transform.position.x;
		if (!catchable && ahead > -reach)
		{
			catchable = true;
			state.AddCanBeCaught(this);
		}
		if (ahead > reach)
		{
			missed = true;
			state.MissedOne(this);
			pup.Pool();
		}
	}

	/// <summary>Caught by the cookinator: it is chopped and gone.</summary>
	public void GetEaten()
	{
		eaten = true;
		MainCharStateKirby state = MainChar.instance.currentState as MainCharStateKirby;
		if (state != null)
		{
			state.EatForReal(this);
		}
		GameHelper.instance.spawnParticles(this, "enemies/02_particles/KirbyAxePart");
		pup.Pool();
	}
}
