/// <summary>
/// How the sounds are loaded: stubbing is set by the splash (Stub), the first scene, as it starts.
/// </summary>
public static class LoadAudioController
{
	public static bool stubbing;
}
