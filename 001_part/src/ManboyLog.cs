using UnityEngine;

/// <summary>
/// The log the hero rides in the manboy special. It carries the totem whose anchors the
/// collected gems (ManboySpilledItem) fly to; there is one at a time (instance).
/// </summary>
public class ManboyLog : BasicSimpleEntity
{
	public static ManboyLog instance;

	/// <summary>Made by the log as it comes (not a part of its prefab).</summary>
	[System.NonSerialized]
	public ManboyTotemProgress myTotem;

	public override void OnInstantiate()
	{
		base.OnInstantiate();
		instance = this;
		myTotem = Puppet.instantiate("enemies/ManboyTotemProgress", trans.position + new Vector3(0, 0, -0.5f)).GetComponent<ManboyTotemProgress>();
		myTotem.Follow(trans.Find("totemAnchor"));
	}

	void OnPool()
	{
		if (myTotem != null)
		{
			myTotem.GetComponent<Puppet>().Pool();
			myTotem = null;
		}
		if (instance == this)
		{
			instance = null;
		}
	}
}
