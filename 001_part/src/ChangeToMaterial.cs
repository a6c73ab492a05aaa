/*
 * On Awake, sets this object's renderer shared material to the configured material.
 */
using UnityEngine;

public class ChangeToMaterial : MonoBehaviour {

	public Material material;

	void Awake () {
		GetComponent<Renderer>().sharedMaterial = material;
	}
}
