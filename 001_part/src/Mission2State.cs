/// <summary>
/// Where a mission stands: counting, its goal reached and its reward waiting on the debrief, or
/// done and its reward given.
/// </summary>
public enum Mission2State
{
	inProgress,
	accomplished,
	finished
}
