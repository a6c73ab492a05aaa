/// <summary>
/// Second chipmunk special: the barrels thrown on the way launch the hero, as the barrel special's.
/// </summary>
public class MainCharStateChipmunk2 : MainCharStateBarrel
{
    protected override string anim
    {
        get { return "chipmunk"; }
    }
}
