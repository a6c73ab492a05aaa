/*
 * Holds a level's event list, spawn info, special spawners and door assets; the constructor runs
 * the virtual setTimeline hook, which is empty here.
 */
using System;
using System.Collections.Generic;

public class BasicLevel
{
	public List<LevelEvent> events;

	[NonSerialized]
	public SpawnInfoVO[] SpawnInfos;

	[NonSerialized]
	public int totalTime;

	public SpecialSpawner[] specialSpawns;

	public DoorAsset[][] doorAssets;

	public BasicLevel()
	{
		setTimeline();
	}

	protected virtual void setTimeline()
	{
	}
}
