/// <summary>
/// When touched, adds eventToPush to the player's special events, then records its id as caught.
/// </summary>
public class UnlockSomethingLevelEvent : LevelEventItem
{
    public SpecialEvent eventToPush;
    protected override void Touched()
    {
        GameMaster.playerStats.specialEvents.Add(eventToPush);
        base.Touched();
    }
}
