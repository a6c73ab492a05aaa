using UnityEngine;

/// <summary>
/// An enemy of the run: it goes along the level at vX, easing back to its own pace
/// targetVXInScreen, while the world scrolls at GameHelper's generalSpeed, so on screen it drifts
/// by vX - generalSpeed (under the level's container, which scrolls itself, by vX). The hero lands
/// on it (getSmashed), explodes it (getExploded) or is caught by it; then it dies and goes back to its pool. Past the left edge it is pooled too.
/// </summary>
public class BasicEnemy : BasicSimpleEntity
{
	/// <summary>The special touching it gives, set by the subclass before base.Awake().</summary>
	public SpecialEnemyType specialEffect = SpecialEnemyType.none;
	/// <summary>Among specials touched at once, the highest priority wins.</summary>
	public int priority;
	/// <summary>
	/// Cash a touch gives: a gummy's is its stage's money for its kind (FieldStats), a special's is
	/// its own, as its prefab or class sets it.
	/// </summary>
	public float cashToGive
	{
		get { return isPolice ? FieldStats.policeMoney : specialEffect != SpecialEnemyType.none || doesntGiveMoney ? cash : isGroundEnemy ? FieldStats.groundGummyMoney : FieldStats.airGummyMoney; }
		set { cash = value; }
	}
	float cash = 1;
	/// <summary>What a landing on it gives the hero at the stage, by its kind: speed (a slowing below 0) and bounce.</summary>
	public float boostToGive
	{
		get { return isPolice ? FieldStats.policeSlowing : isGroundEnemy ? FieldStats.groundGummyBoost : FieldStats.airGummyBoost; }
	}
	public float bounceToGive
	{
		get { return isPolice ? FieldStats.policeBounceBoost : isGroundEnemy ? FieldStats.groundGummyBounce : FieldStats.airGummyBounce; }
	}
	/// <summary>What flies off when it is stomped.</summary>
	public GameObject victimPrefab;
	/// <summary>Where the hero hooks it.</summary>
	public Transform hookMeTransform;
	/// <summary>The pace the enemy keeps along the level, from its prefab.</summary>
	public float speedInScreen = 5;
	[HideInInspector]
	public float targetVXInScreen;

	public bool isGroundEnemy;
	public bool isPolice;
	public bool isSpecial;
	public bool doesntGiveMoney;
	[HideInInspector]
	public bool isDead;
	[HideInInspector]
	public bool invincible;
	[HideInInspector]
	public bool hooked;
	[HideInInspector]
	public bool caught;
	[HideInInspector]
	public bool caught2;
	[HideInInspector]
	public bool hasGivenSpecial;
	[HideInInspector]
	public bool alreadyGiven;
	[HideInInspector]
	public int goodPoliceCostume;

	protected override void Awake()
	{
		base.Awake();
		if (hookMeTransform == null)
		{
			hookMeTransform = trans;
		}
		isSpecial = specialEffect != SpecialEnemyType.none;
		isPolice = isPolice || specialEffect == SpecialEnemyType.police;
	}

	/// <summary>Each spawn, from the pool or new: alive, touchable, at the level's pace.</summary>
	public override void OnInstantiate()
	{
		isDead = caught = caught2 = hooked = invincible = false;
		hasGivenSpecial = alreadyGiven = false;
		vY = 0;
		if (col)
		{
			col.enabled = true;
		}
		vX = targetVXInScreen = speedInScreen;
		base.OnInstantiate();
	}

	/// <summary>
	/// Placed by a spawner: the further into the spawn pack (percentOne up to 1), the faster it
	/// goes.
	/// </summary>
	public virtual void init2(float percentOne)
	{
		targetVXInScreen = speedInScreen * (0.5f + percentOne * 0.5f);
		vX = targetVX;
	}

	/// <summary>
	/// The speed it eases to, targetVXInScreen. The ad gummy and the escalators keep near the hero:
	/// targetVXInScreen is how fast he passes them, which they raise as they near his speed; they go
	/// at his speed less that.
	/// </summary>
	float targetVX
	{
		get { return this is EnemyPinata || this is EnemyEscalator || this is EnemyEscalatorIndividual ? GameHelper.instance.generalSpeed - targetVXInScreen : targetVXInScreen; }
	}

	/// <summary>A group's members share one speed.</summary>
	public void resetSpeed(float spd)
	{
		vX = targetVXInScreen = spd;
	}

	protected float step
	{
		get { return Time.smoothDeltaTime / 0.016666f * (tm ? tm.timeScale : 1); }
	}

	public override void update()
	{
		if (isDead)
		{
			updateEscape();
			return;
		}
		float generalSpeed = myTrans.parent == GameHelper.instance.levelContainer ? 0f : GameHelper.instance.generalSpeed;
		vX += (targetVX - vX) * 0.05f * step;
		myTrans.position += new Vector3((vX - generalSpeed) * step, vY * step, 0);
		if (x < -1500 || ultimateCheckIfOutInAdvance())
		{
			pup.Pool();
		}
	}

	protected override void updateNT()
	{
		update();
	}

	/// <summary>Knocked away: it flies off at its own speed and is pooled once off screen.</summary>
	protected virtual void updateEscape()
	{
		myTrans.position += new Vector3((vX - GameHelper.instance.generalSpeed) * step, vY * step, 0);
		if (x < -1500 || x > 4000 || y < -2000)
		{
			pup.Pool();
		}
	}

	/// <summary>Out of play before it reaches the left edge.</summary>
	protected virtual bool ultimateCheckIfOutInAdvance()
	{
		return false;
	}

	/// <summary>The hero landed on it.</summary>
	public virtual void getSmashed()
	{
		if (isDead)
		{
			return;
		}
		if (specialEffect != SpecialEnemyType.none)
		{
			GiveSpecial();
		}
		die();
	}

	/// <summary>Caught in an explosion: it pays and goes.</summary>
	public void getExploded(bool onDoor)
	{
		if (isDead || invincible)
		{
			return;
		}
		// Dead from now: a blast of its own (a jelly roger's) doesn't explode it again.
		isDead = true;
		explode(onDoor);
	}

	/// <summary>Knocked over by a ground stomp (Pollo, Beast).</summary>
	public void getPollod()
	{
		getSmashed();
	}

	protected virtual void explode(bool OnDoor = false)
	{
		if (specialEffect != SpecialEnemyType.none)
		{
			GiveSpecial();
		}
		else
		{
			MainChar.instance.receiveGolds(cashToGive, trans);
		}
		countKill();
		dieForNothing();
	}

	/// <summary>Its special goes to the hero; the subclass says which.</summary>
	protected virtual void GiveSpecial()
	{
		isSpecial = true;
	}

	/// <summary>Killed by the hero: its victim flies off, then it is gone.</summary>
	public virtual void die()
	{
		if (victimPrefab)
		{
			Puppet.instantiate(victimPrefab, trans.position).GetComponent<EnemyVictim>().Start2(false);
		}
		countKill();
		gone();
	}

	/// <summary>Removed without a kill (a door, the end of a special).</summary>
	public virtual void dieForNothing()
	{
		gone();
	}

	/// <summary>Taken off the screen where it stands (a police catch).</summary>
	public void disappear()
	{
		gone();
	}

	/// <summary>A plain gummy or a cop killed: the missions count it by its kind.</summary>
	void countKill()
	{
		if (isPolice)
		{
			MissionMaster2.Call("policeKilled");
		}
		else if (specialEffect == SpecialEnemyType.none)
		{
			MissionMaster2.Call(isGroundEnemy ? "groundGummyKilled" : "flyingGummyKilled");
		}
	}

	public void StopHooked()
	{
		hooked = false;
	}

	void gone()
	{
		isDead = true;
		hooked = false;
		if (col)
		{
			col.enabled = false;
		}
		// It stays where it was met till the hero has picked among the specials met with it
		// (MainChar.pickSpecial, next frame).
		pup.WaitToDo(pup.Pool, 1);
	}
}
