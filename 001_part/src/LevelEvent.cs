/// <summary>
/// One entry of a level's timeline: at distance time, a "door" or a bonus of that type, with the
/// id and strength its item gets.
/// </summary>
public class LevelEvent
{
	public int time;
	public string type;
	public int id;
	public float strength;

	public LevelEvent(int time, string type, int id, float strength)
	{
		this.time = time;
		this.type = type;
		this.id = id;
		this.strength = strength;
	}
}
