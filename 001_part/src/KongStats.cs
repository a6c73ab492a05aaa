using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// What the store and the analytics keep of the player, in the save.
/// </summary>
public class KongStats : MonoBehaviour
{
	//Permanent premium items owned: no ads, double golds, super pinatas, candy cloner
	public ObscuredBool na;
	public ObscuredBool bg;
	public ObscuredBool sp;
	public ObscuredBool dc;
	public ObscuredInt pb; //pinatas bought in packs
	public ObscuredInt nP;
	public ObscuredInt nSP;

	//Currency earned and spent; earn2 and earn3 measure the save's progress against the cloud's
	public ObscuredLong earn;
	public ObscuredLong spent;
	public ObscuredLong earn2;
	public ObscuredLong earn3;

	//Boosted launches left and their multiplier
	public ObscuredInt NL;
	public ObscuredFloat NLM;
	public bool NLF;
	public bool firstCharge;
}
