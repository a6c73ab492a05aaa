/// <summary>
/// What touching an enemy gives beyond cash: none for a plain gummy, else the special it starts.
/// </summary>
public enum SpecialEnemyType
{
	none,
	advertisement,
	airCash,
	airExplosive,
	balloon,
	barrel,
	barrel2,
	bianca,
	candyWrapped,
	cash,
	chipmunk,
	drill,
	dupliDog,
	explosive,
	flappy,
	genie,
	genieCard,
	glide,
	goldenMole,
	goodPolice,
	honeyPot,
	infiniteStomp,
	kirby,
	manboy,
	mole,
	morbucks,
	nyan,
	pogo,
	police,
	stompGoal
}
