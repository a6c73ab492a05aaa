/*
 * Holds a static catalogue of shop entries that is built on first access to `mods`. Each entry has
 * an id, a price, title and description strings, and a picture name, plus an optional locked text,
 * an unlock check and a pure-unlock flag. All eight entries are added in ascending price order,
 * from 1 to 24, and keep the constructor defaults: empty lockedText, null lockedVerif and
 * isPureUnlock false.
 */
using System.Collections.Generic;
using System;

public class Mod{
	private static List<Mod> _mods;
	public static List<Mod> mods{
		get{
			// Start replaces `_mods` with a fresh list, so it runs only while the list is still
			// null.
			if (_mods == null) {
				Start();
			}
			return _mods;
		}
	}
	
	public int price;
	public string id;
	public string lockedText;
	public Func<bool> lockedVerif;
	public string title;
	public string description;
	public string pic;
	public bool isPureUnlock;
	
	public Mod(string id, int price,  string title, string description, string pic, string lockedText = "", Func<bool> lockedVerif = null, bool isPureUnlock = false){
		this.isPureUnlock = isPureUnlock;
		this.id = id;
		this.price = price;
		this.description = description;
		this.pic = pic;
		this.lockedText = lockedText;
		this.lockedVerif = lockedVerif;
		this.title = title;
	}
	
	static void Start(){
		_mods = new List<Mod>();
        _mods.Add(new Mod("timeCandyShardGummy", 1, "glitch shop time candy title", "glitch shop time candy desc", "icon_glitch_timecandy"));
        _mods.Add(new Mod("rainbowGummies", 6, "glitch shop disco title", "glitch shop disco desc", "icon_glitch_rainbow"));
        _mods.Add(new Mod("jellygenie", 12, "glitch shop gumbler title", "glitch shop gumbler desc", "icon_glitch_gumbler"));
        _mods.Add(new Mod("zoomOut", 12, "glitch shop zoomedout title", "glitch shop zoomedout desc", "icon_glitchzoomedout"));
        _mods.Add(new Mod("launchaSwitch", 12, "glitch shop launchaswitch title", "glitch shop launchaswitch desc", "icon_glitch_manualselection"));
        _mods.Add(new Mod("bubblesInternetGame", 18, "glitch cookinator title", "glitch cookinator desc", "ui_icon_large_en_sp_cookinator"));
        _mods.Add(new Mod("gummyBoost", 18, "bb gummyboost title", "bb gummyboost desc", "icon_glitch_bananaBait"));
        _mods.Add(new Mod("opFly", 24, "op fly title", "op fly desc", "icon_glitch_silico"));
	}
}
