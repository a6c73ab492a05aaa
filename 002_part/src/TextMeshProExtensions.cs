using TMPro;
using UnityEngine;

/// <summary>
/// A TextMesh Pro text can fall back to the engine's dynamic-font TextMesh (for characters its
/// font lacks): the TextMesh, on a child "fallback", mirrors the text (TextMeshProFallback) and
/// shows in its place.
/// </summary>
public static class TextMeshProExtensions
{
	public static void Fallback(this TextMeshPro tm)
	{
		Transform child = tm.transform.Find("fallback");
		if (child == null)
		{
			child = new GameObject("fallback").transform;
			child.SetParent(tm.transform, false);
		}
		TextMeshProFallback fallback;
		if (!child.TryGetComponent(out fallback))
		{
			child.gameObject.AddComponent<TextMesh>();
			fallback = child.gameObject.AddComponent<TextMeshProFallback>();
		}
		child.gameObject.SetActive(true);
		fallback.SyncWith(tm);
		tm.renderer.enabled = false;
	}

	public static void UnFallback(this TextMeshPro tm)
	{
		Transform child = tm.transform.Find("fallback");
		if (child != null)
		{
			child.gameObject.SetActive(false);
		}
		tm.renderer.enabled = true;
	}
}
