/*
 * A standalone ring target that stores itself in the static inst on Awake and caches its "VIP1"
 * child. When hit, it hides the "timeline" child and shows the "hurt" renderer.
 */
using UnityEngine;

public class RingEnemy : MonoBehaviour {

	public float goldsToGive = 100f;

	public static RingEnemy inst;
	public Transform contactPoint;
	// Use this for initialization
	void Awake () {
		inst = this;
		contactPoint = transform.Find ("VIP1");
	}

	public void getHit(){
		transform.Find ("timeline").gameObject.SetActive (false);
		transform.Find ("hurt").GetComponent<Renderer> ().enabled = true;
	}
}
