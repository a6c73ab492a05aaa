/*
 * After a short delay on each enable, wiggles only during holiday events.
 */
using UnityEngine;
public class StopWiggleIfNotInHoliday : MonoBehaviour {


	void OnEnable () {
		PuppetMaster.WaitToDo(delegate{ 
			
				
			GetComponent<UILoopScaleWiggle>().enabled = Master.isHolidayEvent; 

			},1);
	}

}
