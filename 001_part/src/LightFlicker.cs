using UnityEngine;

/// <summary>
/// A light that flickers a few frames where it was spawned, then goes back to the pool. The room's
/// overall light flickers with it; lights halfway between the room's top and bottom shine most.
/// </summary>
public class LightFlicker : MonoBehaviour {
	tk2dSprite spr;
	tk2dSprite overallLight;
	Puppet pup;
	float strength;
	int framesLeft;

	void Awake() {
		spr = GetComponent<tk2dSprite>();
		pup = GetComponent<Puppet>();
	}

	public void SetMinMax(float maxY, float minY, tk2dSprite overallLight) {
		this.overallLight = overallLight;
		float half = (maxY - minY) * 0.5f;
		strength = Mathf.Clamp01(1f - Mathf.Abs(transform.localPosition.y - (minY + half)) / half);
		framesLeft = Random.Range(6, 16);
		pup.SetUpdate(UpdateFlicker, "flicker");
	}

	void UpdateFlicker() {
		float alpha = (framesLeft-- > 0 && Random.value > 0.4f) ? strength : 0f;
		SetAlpha(spr, alpha);
		SetAlpha(overallLight, alpha * 0.5f);
		if (framesLeft < 0) {
			pup.SetUpdate(null, "flicker");
			pup.Pool();
		}
	}

	static void SetAlpha(tk2dSprite sprite, float alpha) {
		Color c = sprite.color;
		c.a = alpha;
		sprite.color = c;
	}
}
