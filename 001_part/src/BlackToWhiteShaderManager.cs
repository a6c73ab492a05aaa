using UnityEngine;

/// <summary>
/// Switches an object's sprites between the black and the white flash shader: with the white
/// one, a sprite coloured black shows white and fades back to its art as its colour turns
/// white again.
/// </summary>
public class BlackToWhiteShaderManager : MonoBehaviour
{
	public Shader blackShader;

	public Shader whiteShader;

	public bool white;

	void Awake()
	{
		if (blackShader == null)
		{
			blackShader = Shader.Find("tk2d/BlendVertexColor");
		}
		if (whiteShader == null)
		{
			whiteShader = Shader.Find("tk2d/BlendVertexColorWhite");
		}
	}

	public void WhiteShader()
	{
		SetShader(whiteShader, true);
	}

	public void BlackShader()
	{
		SetShader(blackShader, false);
	}

	void SetShader(Shader shader, bool isWhite)
	{
		white = isWhite;
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
		{
			r.material.shader = shader;
		}
	}
}
