/*
 * Swaps the shared material's shader between two assigned shaders, one public method per
 * direction.
 */
using UnityEngine;

public class ChangeMaterialWhenPrompted : MonoBehaviour {

	public Material materialToChange;
	public Shader toShader, fromShader;

	void Awake() {
		
	}

	public void ChangeToSetShader() {
		materialToChange.shader = toShader;
	}
	public void ChangeToOriginShader() {
		materialToChange.shader = fromShader;
	}
}
