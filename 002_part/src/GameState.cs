/// <summary>
/// The state the game is in; each Puppet runs only in the states it is active in.
/// Generic is the menus, Play the run, PlayAlternative a run held apart from Play (a cut scene
/// or slow camera), Paused a run on hold. Multi reads Puppet.activeStates, None runs in every
/// state.
/// </summary>
public enum GameState
{
	Generic,
	Play,
	PlayAlternative,
	Paused,
	Multi,
	None
}
