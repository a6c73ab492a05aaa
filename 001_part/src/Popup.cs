using UnityEngine;

/// <summary>
/// A number that pops over the play (the cash a bag gave): its text, shown on its text mesh.
/// </summary>
public class Popup : MonoBehaviour
{
	public string text
	{
		get { return GetComponent<tk2dTextMesh>().text; }
		set { GetComponent<tk2dTextMesh>().text = value; }
	}
}
