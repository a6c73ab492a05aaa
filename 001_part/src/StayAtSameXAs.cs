using UnityEngine;

public class StayAtSameXAs : MonoBehaviour {

    public Transform toFollow;

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        // Copies only x, so y and z stay where they are; toFollow must be set or every frame
        // throws.
        Vector3 newPos = transform.position;
        newPos.x = toFollow.position.x;
        transform.position = newPos;
    }
}
