using UnityEngine;

/// <summary>
/// The shader a card's picture is drawn with, which the shop puts on its material.
/// </summary>
public class ChangeShader : MonoBehaviour
{
	public Shader shader;
}
