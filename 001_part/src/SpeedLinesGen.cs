using UnityEngine;

/// <summary>
/// The speed lines across the screen: they stream while the hero flies fast (minSpeed and over)
/// and stop when he slows down. The hero switches them off when the run enters a rift.
/// </summary>
public class SpeedLinesGen : MonoBehaviour
{
	public float minSpeed = 60;

	ParticleSystem lines;

	void Awake()
	{
		lines = GetComponent<ParticleSystem>();
	}

	void Update()
	{
		bool fast = GameHelper.instance != null && GameHelper.instance.generalSpeed >= minSpeed;
		if (fast && !lines.isPlaying)
		{
			lines.Play();
		}
		else if (!fast && lines.isPlaying)
		{
			lines.Stop();
		}
	}

	void OnDisable()
	{
		lines.Stop();
	}
}
