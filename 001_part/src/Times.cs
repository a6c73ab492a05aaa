using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timers and sale history kept in the save, so they outlive a run.
/// </summary>
public class Times : MonoBehaviour
{
	public float adTime; //seconds until the ad gummy spawns
	public float cwTime; //seconds until the candy wrapped gummy spawns
	public float doubleMoneyTimeLeft;
	public float saleFinish;
	public HashSet<string> flashSold = new HashSet<string>(); //flash sales already offered
}
