/*
 * On start, gives GameHelper the material of the child "display" mesh as groundMaterial.
 */
using UnityEngine;

public class ThisIsUnder : MonoBehaviour
{
	private void Start()
	{
		GameHelper.instance.groundMaterial = transform.Find("display").GetComponent<MeshRenderer>().material;
	}
}
