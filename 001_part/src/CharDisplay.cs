/*
 * Renders this camera into a new ARGB32 render texture sized from tr's local scale, which is cut
 * to a fifth when not main. The texture is bound to tr's material as _MainTex or _CakeTex. On
 * disable the camera is detached from the texture and the texture is destroyed.
 */
using UnityEngine;

public class CharDisplay : MonoBehaviour {

	RenderTexture myTexture;
	tk2dCamera myCam;
	public bool isMain;
	public Transform tr;
	tk2dCamera cam;

	void OnEnable() {
		cam = GameObject.Find("gameCamera").GetComponent<tk2dCamera>();
		Camera c = GetComponent<Camera>();
		myCam = GetComponent<tk2dCamera>();
		Vector2 scale = tr.localScale;
		if(!isMain) {
			scale *= 0.2f;
		}
		myTexture = c.targetTexture = new RenderTexture((int) scale.x,(int)  scale.y, 0, RenderTextureFormat.ARGB32);
		if(isMain) tr.GetComponent<Renderer>().material.SetTexture("_MainTex",  c.targetTexture);
		else tr.GetComponent<Renderer>().material.SetTexture("_CakeTex",  c.targetTexture);
	}

	void OnDisable() {
		GetComponent<Camera>().targetTexture = null;
		Destroy(myTexture);
	}
}
