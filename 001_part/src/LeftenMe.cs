/*
 * Keeps the object's left edge fixed. On frames where its world rotation matches the previous
 * frame, it measures the child renderers' horizontal bounds relative to its own x. When they move
 * by more than about 1.73 units, which is a squared distance of 3, it sets local x to the original
 * local x minus the left offset.
 */
using UnityEngine;

public class LeftenMe : MonoBehaviour
{
	private Renderer[] allRenderers;
	
	float originalX;
	
	void Awake()
	{
		allRenderers = GetComponentsInChildren<Renderer>();
		originalX = transform.localPosition.x;
	}
	
	Vector2 lbds;
	Quaternion lRot;
	
	void LateUpdate()
	{
		Quaternion rot = transform.rotation;
		if (lRot == rot)
		{
			Vector2 bds = GetBounds();
			if ((bds - lbds).sqrMagnitude > 3f)
			{
				lbds = bds;
				Vector3 newPos = transform.localPosition;
				newPos.x = originalX;
				newPos.x -= bds.x;
				transform.localPosition = newPos;
			}
		}
		lRot = rot;
	}
	
	Vector2 GetBounds()
	{
		try
		{
			float minX = 10000f;
			float maxX = -10000f;
			for (int i = allRenderers.Length; i-- > 0;)
			{
				minX = Mathf.Min(allRenderers[i].bounds.min.x, minX);
				maxX = Mathf.Max(allRenderers[i].bounds.max.x, maxX);
			}
			
			return new Vector2(minX - transform.position.x, maxX - transform.position.x);
		}
		catch
		{
			allRenderers = GetComponentsInChildren<Renderer>();
			return GetBounds();
		}
	}
}
