/*
 * Measures a TextMesh by showing one character at a time and reading the renderer's bounds width,
 * caching each width, and wraps text to a target width by inserting line breaks. LateUpdate
 * re-wraps whenever the text differs from what was last seen and myWidth is positive. Measuring
 * overwrites the mesh text and briefly unparents the object at unit scale and identity rotation;
 * callers restore it with Unreset.
 */
using UnityEngine;
using System.Collections;

public class TextWidthLimiter : MonoBehaviour {


	public bool testMe;
	Hashtable dict;


	public float myWidth;


	public float width {
		get{
			return GetTextWidth (textMesh.text);
		}
	}

	public TextMesh textMesh;

	Renderer renderer;

	public void UpdateText(){
		if (myWidth > 0) {
			FitToWidth (myWidth);
		}
		// Taken after wrapping, so the wrapped text is not seen as a new change.
		lastText = textMesh.text;
	}

	void Awake(){
		textMesh = GetComponent <TextMesh> ();
		renderer = GetComponent <Renderer> ();
		dict = new Hashtable ();
		getSpace ();
	}

	string lastText;

	void LateUpdate(){
		if (textMesh.text != lastText) {
		
			UpdateText ();
		}
	}

	void getSpace(){
		string savedText = textMesh.text;
		var rotation = renderer.transform.rotation;
		renderer.transform.rotation = Quaternion.identity;
		textMesh.text = "a";
		float aWidth = renderer.bounds.size.x;
		textMesh.text = "a a";
		// E.g. 'a' at 10 and "a a" at 24 give a space of 24 - 20 + 6 = 10.
		float spaceWidth = renderer.bounds.size.x - 2 * aWidth + 6; 
		renderer.transform.rotation = rotation;
		dict.Add (' ', spaceWidth);
		dict.Add ('a', aWidth);
		textMesh.text = savedText;
	}

	//will return the length of the text if it was in 1 line only
	float GetTextWidth(string s){
		char[] p = s.ToCharArray ();
		float w = 0f;
		char c;
		string orig = textMesh.text;
		for (int i = 0; i < p.Length; i++) {
			c = p [i];
			w += GetCharWidth (c);

		}

		// GetCharWidth may have reset the transform while measuring a new character; this restores
		// it.
		if (resetted)
			Unreset ();
		
		textMesh.text = orig;

		return w;
	}

	//will wrap text [ splitting it into many lines ]
	//in order to match the parameter.
	public void FitToWidth(float wantedWidth , int maxLines = -1){
		if (testMe)
			Debug.Log ("fit " + wantedWidth);
		if (textMesh == null) {
			return;
		}

		var beforeScale = renderer.transform.localScale;
		Vector3 scale = beforeScale;
		// Makes the world scale about 1 while measuring: local 2 under a parent scale of 3 gives
		// lossy 6, so local becomes 1/3.
		scale.x /= renderer.transform.lossyScale.x;
		scale.y /= renderer.transform.lossyScale.y;
		scale.z /= renderer.transform.lossyScale.z;
		renderer.transform.localScale = scale;

		string p = textMesh.text;
		string s = "";
		string[] pps = p.Split ('\n');
		int usedLines = 0;
		foreach (string ps in pps) {
			// With maxLines at -1 the passed limit is negative, which wrapLine treats as no limit.
			s += wrapLine (ps, wantedWidth, maxLines - usedLines);
			usedLines++;
			s += "\n";
			if (maxLines != -1 && usedLines >= maxLines)
				break;
		}
		if (resetted)
			Unreset ();

		// Drops the newline added after the last line.
		textMesh.text = s.Substring (0, s.Length-1);

		renderer.transform.localScale = beforeScale;


	}

	//subclause of FitToWidth
	string wrapLine(string s , float w , int maxLines = -1){
		// Characters build a pending chunk; at a space, the last character, or every character
		// when there is no space, the chunk is appended if it fits, else its leading space becomes
		// a line break. With all widths 5 and w 25, "ab cd" keeps "ab" (10), then " cd" (15) makes
		// 25, not below 25, giving "ab\ncd".
		if (w == 0 || s.Length <= 0 )
			return s;
		

		char[] p = s.ToCharArray ();
		char c;
		float currentW = 0f;
		float finalW = 0f;
		string cs = "";

		string finalText = "";
		string orig = textMesh.text;
		bool onlyOneWord = s.IndexOf (' ') == -1;
		int usedLines = 0;

		if (testMe)
			Debug.Log ("Begin line " + s);
		for (int i = 0; i < p.Length; i++) {
			c = p [i];
			float strLen = GetCharWidth (c);

			if (c == ' ' || onlyOneWord || i == p.Length - 1) {
				if (c != '\n') {
					if (i == p.Length - 1) {
						cs += c;
						currentW += strLen;
					}

					if (testMe)
					
						Debug.Log (finalW + " " + currentW + " < " + w);
					if (finalW + currentW < w)
					{
						finalW += currentW;
						finalText += cs;
					}
					else
					{
						// Once maxLines breaks are made, the rest of the line is dropped.
						if (maxLines > 0 && usedLines >= maxLines)
							break;
						finalW = currentW;
						if (onlyOneWord)
							finalText += "\n" + cs;
						else 
						{
								finalText += cs.Replace(" ", "\n");
						}
						
						if (testMe)
							Debug.Log (finalText);
						usedLines++;
				
					}
					cs = "";
					currentW = 0f;
				}
			}
			cs += c;
			currentW += strLen;

		}

		return finalText;
	}


	/// <summary>
	/// New characters are measured alone and cached for the component's lifetime, leaving the mesh
	/// text changed.
	/// </summary>
	private float GetCharWidth(char c){
		float width = 0f;
		if (dict.ContainsKey (c)) {
			width = (float)dict [c];
		} else {
			textMesh.text = c + "";
	
			BeSureIsRightAndReset ();

			width = renderer.bounds.size.x;
		
			if (testMe)
				Debug.Log (textMesh.characterSize.ToString () + " :: " + textMesh.fontSize + " >>"+textMesh.text+"<<:  " + width);
			dict.Add (c, width);
		}
		return width;
	}


	bool resetted;
	Quaternion oldRotation ;
	Vector3 oldScale;
	Transform par;
	void BeSureIsRightAndReset ()
	{
		// Returns early when already reset so the saved originals are not replaced by reset
		// values.
		if(resetted)
			return;
		resetted = true;
		oldRotation = 	renderer.transform.localRotation;
		oldScale = transform.localScale;
		if(testMe)
			Debug.Log("-----------------"  + oldScale);
		par = transform.parent;
		transform.parent = null;
		transform.localScale = Vector3.one;
		renderer.transform.rotation = Quaternion.identity;
	}

	void Unreset(){
		transform.parent = par ;
		transform.localScale = oldScale;

		if(testMe)
			Debug.Log("THEN-----------------"  + transform.localScale);

		renderer.transform.localRotation = oldRotation;

		resetted = false;
	}

	
}
