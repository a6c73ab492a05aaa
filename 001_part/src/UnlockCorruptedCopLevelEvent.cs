/// <summary>
/// Overrides Touched only to defer to the base, which records its id as caught.
/// </summary>
public class UnlockCorruptedCopLevelEvent : LevelEventItem
{    
    protected override void Touched()
    {
        base.Touched();
    }
}
