/*
 * When the named prompt is called, every child tk2dSprite is tweened together to a target color.
 * The tween starts from the first sprite's current color, and each update copies the value to all
 * sprites.
 */
using UnityEngine;
using DG.Tweening;
public class ChangeColorToWhenPrompted :MonoBehaviour {
	public string prompt = "onEnvironment5";
	
	public Color color;
	Color currentColor;
	
	public float time = .2f;
	
	tk2dSprite [] sprites;
	 // Use this for initialization
	void Start () {
		GameMaster.caller.Listen (prompt, ChangeToColor);
		sprites = this.GetComponentsInChildren<tk2dSprite> ();
	}
	
	void ChangeToColor(){
		// Needs at least one child sprite, or indexing the first one throws.
		currentColor = sprites [0].color;
		// The instance ID keeps each object's tween name distinct on the shared puppet.
		GameMaster.allPlaysPuppet.Tween ("tweenColorSprites" + GetInstanceID (),
		                                 DOTween.To (()=> currentColor, x=> currentColor = x,color , time)
		         .OnUpdate (UpdateColor));
	}
	void UpdateColor(){
		int sprNum =sprites.Length;
		while (sprNum-- > 0) {
			sprites[sprNum].color = currentColor;
		}
	}
}
