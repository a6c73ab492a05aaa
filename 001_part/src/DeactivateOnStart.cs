using UnityEngine;

//Tiny class to deactivate this object on start
public class DeactivateOnStart : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // The object can be set up active in the scene but starts every run hidden.
        this.gameObject.SetActive(false);
	}

}
