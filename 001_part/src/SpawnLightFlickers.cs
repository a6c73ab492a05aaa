/*
 * While the door is open, spawns LightFlicker objects at random intervals inside a vertical band
 * between the top and bottom markers, each inset by 15 units.
 */
using UnityEngine;

public class SpawnLightFlickers : MonoBehaviour {
	public GameObject toSpawn;
	float maxY, minY;
	Puppet pup;
	int timeForNextLight;
	tk2dSprite overallLight;

	void Awake() {
		overallLight = transform.Find("overallLight").GetComponent<tk2dSprite>();
		maxY = transform.Find("top").localPosition.y - 15f;
		minY = transform.Find("bottom").localPosition.y + 15f;
		pup = GetComponentInParent<Puppet>();
		pup.Listen("doorOpened", OnDoorOpened);
		pup.Listen("doorClosed", OnDoorClosed);
	}

	void OnDoorClosed() {
		pup.SetUpdate(null, "updateLights");
	}

	void UpdateLights() {
		// The post-decrement compares before decrementing, so a count of n spawns on the (n+2)th
		// call; for n=1 the checks see 1, 0, then -1.
		if (timeForNextLight-- < 0) {
			SpawnNewLight();
			timeForNextLight = Random.Range(1, 13);
		}
	}

	void SpawnNewLight() {
		GameObject flicker = Puppet.instantiate(toSpawn);
		flicker.transform.parent = transform;

		flicker.transform.localPosition = new Vector3(Random.Range(200, 260), Random.Range(minY, maxY), 0);
		flicker.GetComponent<LightFlicker>().SetMinMax(maxY, minY, overallLight);
	}

	void OnDoorOpened() {
		pup.SetUpdate(UpdateLights, "updateLights");
	}
}
