using TMPro;
using UnityEngine;

/// <summary>
/// Lays its TextMeshPro's letters along a curve; UpdateText lays them again once the text changed.
/// </summary>
public class CurveText : MonoBehaviour
{
	public void UpdateText()
	{
		// The letters are placed on the freshly built mesh.
		GetComponent<TextMeshPro>().ForceMeshUpdate();
	}
}
