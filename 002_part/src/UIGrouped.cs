/*
 * Tracks named groups of UI items in which one member is recorded as selected. Static
 * groupSelected holds the selected member per group name, UI.instance.groups holds member names,
 * and groupsBt holds non-page members as objects. GroupSelectMe records the new selection and
 * tells other members to let go through UnGroupSelect, which subclasses such as UIPage override to
 * hide.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrouped : UIReacting
{
	/// <summary>
	/// Shared across all instances; a null value means the group exists and nothing is selected.
	/// </summary>
	private static Dictionary<string, UIGrouped> groupSelected = new Dictionary<string, UIGrouped>();

	private static Dictionary<string, List<UIGrouped>> groupsBt = new Dictionary<string, List<UIGrouped>>();

	public string group = "";

	private List<string> myGroup;

	private List<UIGrouped> myGroupBt;

	protected override void Awake2()
	{
		RegisterToGroup(group);
		base.Awake2();
	}

	public static void SelectThis(UIGrouped item)
	{
		item.GroupSelectMe();
	}

	public void GroupSelectMe(bool instant = false)
	{
		if (myGroup != null)
		{
			UIGrouped selected;
			groupSelected.TryGetValue(group, out selected);
			// Selecting the member already recorded does nothing.
			if (!(selected == this))
			{
				// An instant select deselects every other member, not just the recorded one: pages
				// are looked up by name through UI.Get, other members through groupsBt.
				if (instant)
				{
					if (this is UIPage)
					{
						for (int i = myGroup.Count; i-- > 0;)
						{
							string memberName = myGroup[i];
							if (!(memberName == base.name))
							{
								UIGrouped page = UI.Get(memberName) as UIGrouped;
								if (page != null)
								{
									page.UnGroupSelect(instant);
								}
							}
						}
					}
					else
					{
						List<UIGrouped> members = groupsBt[group];
						for (int j = members.Count; j-- > 0;)
						{
							UIGrouped member = members[j];
							if (!(member == this))
							{
								member.UnGroupSelect(instant);
							}
						}
					}
				}
				else if (selected != null)
				{
					selected.UnGroupSelect(instant);
				}
				groupSelected[group] = this;
			}
		}
	}

	protected virtual void UnGroupSelect(bool instant = false)
	{
	}

	internal void RegisterToGroup(string groupName = "")
	{
		// Leaves the previous group first, so an item belongs to at most one group.
		if (myGroup != null)
		{
			UnregisterToGroup();
		}
		group = groupName;
		// An empty name leaves myGroup null, and GroupSelectMe then ignores this item.
		if (string.IsNullOrEmpty(group))
		{
			return;
		}
		if (!UI.instance.groups.TryGetValue(group, out myGroup))
		{
			myGroup = new List<string>();
			UI.instance.groups.Add(group, myGroup);
			groupSelected[group] = null;
		}
		if (!myGroup.Contains(base.name))
		{
			myGroup.Add(base.name);
		}
		// Pages are tracked only by name; other members are also kept as objects for instant
		// deselection.
		if (!(this is UIPage))
		{
			if (!groupsBt.TryGetValue(group, out myGroupBt))
			{
				myGroupBt = new List<UIGrouped>();
				groupsBt.Add(group, myGroupBt);
			}
			if (!myGroupBt.Contains(this))
			{
				myGroupBt.Add(this);
			}
		}
	}

	protected void UnregisterToGroup()
	{
		if (!(this is UIPage) && myGroupBt != null)
		{
			myGroupBt.Remove(this);
		}
		if (myGroup != null)
		{
			myGroup.Remove(base.name);
			if (groupSelected.ContainsKey(group) && groupSelected[group] == this)
			{
				groupSelected[group] = null;
			}
			myGroup = null;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Pages skip unregistering, so their names stay in the group's member list after
		// destruction.
		if (!(this is UIPage))
		{
			UnregisterToGroup();
		}
	}
}
