/*
 * Per-run player stats; setting killMoney reports the change from the old value to the "money"
 * mission counter, stores the new value, then refreshes the HUD cash text.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerStatsJB {
	public int cashThisRun;
	private long _killMoney;
	public long killMoney {
		get{ return _killMoney; }
		set {
			float increase = value - _killMoney;
			MissionMaster2.Increment("money", increase);
			_killMoney = value;
			(UI.Get<TMPro.TextMeshPro>("hud_cashThisRun", true)).text = UI.spacify(value);
		}
	}

	public bool doubleMoney;
	public List<SpecialEvent> specialEvents = new List<SpecialEvent>();
	public bool hadGummyAd;
}
