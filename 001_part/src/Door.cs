using UnityEngine;

/// <summary>
/// The door across the level at a door event, a wall of cake width deep: it rides with the level.
/// The hero breaks in if fast enough for forceToHave, carves through the cake losing speed on each
/// block, and breaks out the far side, earning its money, if still fast enough; else he slams into
/// it, or stops in the cake, and the round ends there. One door stands at a time (inst).
/// </summary>
public class Door : Base
{
	public static Door inst;

	public float forceToHave;
	public float money;
	public float width = 600;

	bool reached;
	bool inside;

	void OnEnable()
	{
		inst = this;
		reached = inside = false;
	}

	void OnDisable()
	{
		if (inst == this)
		{
			inst = null;
		}
	}

	void Update()
	{
		if (PuppetMaster.gameState != GameState.Play || GameHelper.instance == null)
		{
			return;
		}
		MainChar hero = MainChar.instance;
		if (!reached && hero && x <= hero.x + hero.col.radius)
		{
			reached = true;
			enter(hero);
		}
		else if (inside && !hero.isDead)
		{
			if (x + width <= hero.x)
			{
				inside = false;
				exit(hero);
			}
			else
			{
				inside = hero.SlowDown(FieldStats.speedRemovedPerBlock);
			}
		}
		if (x + width < -2000)
		{
			pup.Pool();
		}
	}

	void enter(MainChar hero)
	{
		GameMaster.caller.Call("nextDoor0");
		GameMaster.caller.Call("nextDoor");
		// The hero's state has its door rule before he goes through.
		hero.currentState.OnDoor();
		hero.beginThroughDoor(false);
		if (hero.CanBreakDoor(forceToHave))
		{
			hero.SlowDueToBreakDoor(forceToHave);
			MissionMaster2.Call("doorBusted");
			inside = true;
			GameMaster.caller.Call("doorOpened");
			return;
		}
		hero.SlamIntoDoor(false);
		if (!hero.isDeadDefinitive)
		{
			hero.StopInCake();
		}
	}

	void exit(MainChar hero)
	{
		GameMaster.caller.Call("doorClosed");
		MissionMaster2.Call("doorOver");
		if (hero.CanBreakDoor(forceToHave, true))
		{
			hero.SlowDueToBreakDoor(forceToHave, true);
			LevelEventMonitor.numDoors++;
			GameHelper.instance.monitor.changeStep(-1, GameHelper.instance.distance);
			GameMaster.caller.Call("midDoor");
			hero.exitDoor(0, money);
		}
		else
		{
			hero.SlamIntoDoor(true);
		}
	}
}
