/// <summary>
/// The rifts (floors past the end of the level) by number, as Progress.rift counts them.
/// </summary>
public static class Rift
{
	public const int Rift0 = 0;
	public const int Rift1 = 1;
	public const int Rift2 = 2;
}
