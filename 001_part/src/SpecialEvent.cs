/// <summary>
/// Moments of a run that the debrief and the unlocks react to, pushed to
/// GameMaster.playerStats.specialEvents as they happen.
/// </summary>
public enum SpecialEvent
{
	Ad,
	BDLastDoorMojoMech,
	FinishedGame,
	FirstCactusHit,
	FirstCorruptedCopHit,
	FirstDupliDogHit,
	FirstFlappyHit,
	FirstKirbyHit,
	NewRift,
	NewRiftFloor,
	TimeDasherLocated,
	TimeTravelUnlocked
}
