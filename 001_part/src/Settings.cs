using UnityEngine;

/// <summary>
//Settings are stuff the user always has, regardless of progress
///</summary>
public class Settings : MonoBehaviour
{
	public float BGMVol = 0; //range between 0 - 1
	public float SFXVol = 0; //range between 0 - 1
	/// <summary>
	/// -1 means no choice yet, so the first boot picks the device language.
	/// </summary>
	public int language = -1; //use language.[english, etc] - uses -1 as a way to set boot configuration to device language
	public bool notRegistered = false;
	/// <summary>
	/// Graphics quality preset.
	/// </summary>
	public int quality = 5;
	public bool pushNotifications = true;
}
