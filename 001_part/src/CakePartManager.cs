using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The blocks of the cake that stands in the way at a door: the hero carves through them. Each
/// fixed step it tells whether the hero touches a block still standing (touchChar); a blast or a
/// stomp in the cake destroys blocks within a radius, each with a chance.
/// </summary>
public class CakePartManager : MonoBehaviour
{
	public static CakePartManager currentManager;

	public bool touchChar;

	List<Transform> sections = new List<Transform>();

	void OnEnable()
	{
		currentManager = this;
		sections.Clear();
		for (int i = 0; i < transform.childCount; i++)
		{
			sections.Add(transform.GetChild(i));
		}
	}

	void OnDisable()
	{
		if (currentManager == this)
		{
			currentManager = null;
		}
	}

	public void fixedUpdate()
	{
		touchChar = false;
		MainChar hero = MainChar.instance;
		if (hero == null)
		{
			return;
		}
		float reach = hero.col ? hero.col.radius : 0;
		foreach (Transform section in sections)
		{
			if (section.gameObject.activeSelf && ((Vector2)(section.position - hero.transform.position)).sqrMagnitude < reach * reach)
			{
				touchChar = true;
				return;
			}
		}
	}

	public void VerifyDistanceSections(Vector3 position, float radius, float chance)
	{
		foreach (Transform section in sections)
		{
			if (section.gameObject.activeSelf && ((Vector2)(section.position - position)).sqrMagnitude < radius * radius && Random.value < chance)
			{
				section.gameObject.SetActive(false);
			}
		}
	}
}
