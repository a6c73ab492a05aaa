/// <summary>
/// What a pooled Puppet does when gameplay ends: nothing, destroy itself, or go back to its pool.
/// </summary>
public enum ChangeSceneReaction
{
	None,
	Destroy,
	Pool
}
