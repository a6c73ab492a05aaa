/*
 * Blinks the renderer on for upTime ticks and off for downTime ticks. Each step schedules the
 * other through PuppetMaster under a key unique to this instance.
 */
using UnityEngine;

public class FlashOnOff : MonoBehaviour {
    public int upTime = 45;
    public int downTime = 15;

    Renderer rend;

    string twe;

    float rnd;

    void Awake(){
		rend = GetComponent<Renderer>();
        twe = GetInstanceID().ToString()+"flash";
    }

	void OnEnable () {
        TurnOn();
	}


    void TurnOn(){
        // Ends the chain once the component is destroyed or disabled.
        if (this == null || !enabled) return;
        rend.enabled = true;
        PuppetMaster.WaitToDo(TurnOff, upTime, twe);
    }

    void TurnOff(){
        if (this == null || !enabled) return;
        rend.enabled = false;
        PuppetMaster.WaitToDo(TurnOn, downTime, twe);
    }
}
