// Stand-in for 2D Toolkit (tk2d): the system settings. Nothing is loaded from atlases, so the
// platform (the sprite resolution, "1x" or "2x") is only kept.
public static class tk2dSystem
{
    public static string CurrentPlatform { get; set; } = "";
}
