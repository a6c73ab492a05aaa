using UnityEngine;

/// <summary>
/// The door (a cake wall) across the level at a door event: it rides with the level, and when the
/// hero reaches it he breaks through if fast enough (forceToHave), losing speed and earning its
/// money, else he slams into it and the round ends there. One door stands at a time (inst).
/// </summary>
public class Door : Base
{
	public static Door inst;

	public float forceToHave;
	public float money;

	bool reached;

	void OnEnable()
	{
		inst = this;
		reached = false;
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
		x -= GameHelper.instance.generalSpeed * GameHelper.timeTimeScale * Time.smoothDeltaTime / 0.016666f;
		MainChar hero = MainChar.instance;
		if (!reached && hero && x <= hero.x + hero.col.radius)
		{
			reached = true;
			GameMaster.caller.Call("nextDoor0");
			GameMaster.caller.Call("nextDoor");
			hero.beginThroughDoor(false);
			if (hero.CanBreakDoor(forceToHave))
			{
				hero.SlowDueToBreakDoor(forceToHave);
				LevelEventMonitor.numDoors++;
				GameMaster.caller.Call("midDoor");
				hero.exitDoor(0, money);
			}
			else
			{
				hero.SlamIntoDoor(false);
			}
		}
		if (x < -2000)
		{
			pup.Pool();
		}
	}
}
