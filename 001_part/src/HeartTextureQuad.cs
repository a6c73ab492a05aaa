using UnityEngine;

/// <summary>
/// A quad whose texture scrolls up by scrollSpeed a second; a negative speed scrolls it back.
/// </summary>
public class HeartTextureQuad : MonoBehaviour {

	public float scrollSpeed;
	Material mat;

	void Awake () {
		mat = GetComponent<Renderer>().material;
	}

	void Update () {
		Vector2 offset = mat.mainTextureOffset;
		offset.y = Mathf.Repeat(offset.y + scrollSpeed * Time.deltaTime, 1f);
		mat.mainTextureOffset = offset;
	}
}
