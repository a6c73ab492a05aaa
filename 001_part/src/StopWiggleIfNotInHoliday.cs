using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using CodeStage.AntiCheat.ObscuredTypes;
public class StopWiggleIfNotInHoliday : MonoBehaviour {


	void OnEnable () {
		// Waits one step before the check so the holiday flag is set first; a missing
		// UILoopScaleWiggle throws.
		PuppetMaster.WaitToDo(delegate{ 
			
				
			GetComponent<UILoopScaleWiggle>().enabled = Master.isHolidayEvent; 

			},1);
	}

}
