using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A blast (a stomp landing, a barrel, a bomb gummy): every enemy within its radius, scaled by
/// the strength it is started with, is exploded. Enemies a stomp already touched (enemsTouched)
/// are spared, they are dealt with by the stomp.
/// </summary>
public class Explosion : MonoBehaviour
{
	public static List<BasicEnemy> enemsTouched = new List<BasicEnemy>();
	/// <summary>The air enemy a stomp hit, where its blast starts.</summary>
	public static BasicEnemy origEnem;

	public float radius = 250;
	/// <summary>The blast of a door breaking: its enemies fly off as a door's do.</summary>
	public bool onDoor;

	public static void resetEnemsTouched()
	{
		enemsTouched.Clear();
		origEnem = null;
	}

	/// <summary>A bigger blast: its look and its reach.</summary>
	public void SetScale(float scale)
	{
		transform.localScale = new Vector3(scale, scale, 1);
		radius *= scale;
	}

	public void init2(float strength = 1)
	{
		float reach = radius * strength;
		if (reach <= 0)
		{
			return;
		}
		Vector3 center = transform.position;
		List<FakeCollider> cols = FakeCollider.GetAllInZone(center, new Vector3(reach * 2, reach * 2, 100000));
		int i = cols.Count;
		while (i-- > 0)
		{
			BasicEnemy enem = cols[i].GetComponentInParent<BasicEnemy>();
			if (enem && !enem.isDead && !enemsTouched.Contains(enem))
			{
				enem.getExploded(onDoor);
			}
		}
	}
}
