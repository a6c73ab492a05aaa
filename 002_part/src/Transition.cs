/// <summary>
/// A page that covers the screen while others change behind it; "hideEverything" leaves it up.
/// </summary>
public class Transition : UIPage
{
}
