/*
 * Keeps the renderer's shared material set to the configured one on Awake, on enable, and on any
 * frame where it differs.
 */
using UnityEngine;

public class ChangeToMaterial2 : MonoBehaviour {

	public Material material;
	Renderer r;

	void Awake () {
		r = GetComponent<Renderer>();
		r.sharedMaterial = material;
	}

	void OnEnable() {
		r.sharedMaterial = material;
	}

	void Update () {
		if(r.sharedMaterial != material) {
			r.sharedMaterial = material;
		}
	}
}
