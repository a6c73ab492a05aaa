/*
 * Mirrors a TextMeshPro's text into the TextMesh on this object: SyncWith picks the source, then
 * its text-change events copy the text while enabled.
 */
using UnityEngine;
using TMPro;
public class TextMeshProFallback : MonoBehaviour {
	private TextMeshPro mytm;
	TextMesh me;

	internal void SyncWith (TextMeshPro tm){
		mytm = tm;
		me = GetComponent <TextMesh> ();
		me.text = mytm.text;
	}

	void OnEnable(){
		TMPro_EventManager.TEXT_CHANGED_EVENT.Add (ON_TEXT_CHANGED);
	}

	void OnDisable(){
		TMPro_EventManager.TEXT_CHANGED_EVENT.Remove(ON_TEXT_CHANGED);
	}

	void ON_TEXT_CHANGED(Object obj){
		if (obj == mytm) {
			me.text = mytm.text;
		}
	}
}
