/*
 * Turns a pack prefab into UI content when it wakes while UI.instance exists. It strips "(Clone)"
 * from its name, records itself in instantiatedPacks and registers every child UIItem. It then
 * moves under the UI root, or under the UI camera when it holds camera anchors, destroys its
 * former parent and this component, and restores its saved local position. isFresh stays true only
 * until the end of the frame in which Fresh is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

[ExecuteInEditMode]
public class UIPack : MonoBehaviour
{
	public static Dictionary<string, GameObject> instantiatedPacks = new Dictionary<string, GameObject>();

	public List<GameObject> prefabsKeys = new List<GameObject>();

	public List<GameObject> prefabsValues = new List<GameObject>();

	[SerializeField]
	[HideInInspector]
	private Vector3 localPosition;

	public bool isDirty;

	private bool updateMe;

	public bool isFresh;

	private tk2dCamera cam;

	private Camera camcam;

	private static UIPack lastSelected;

	private void Awake()
	{
		int cloneSuffix = base.name.IndexOf("(Clone)");
		if (cloneSuffix > -1)
		{
			base.name = base.name.Substring(0, cloneSuffix);
		}
		if (UI.instance != null)
		{
			// A second pack with a name still in the dictionary makes Add throw.
			instantiatedPacks.Add(base.name, base.gameObject);
			UIItem[] items = GetComponentsInChildren<UIItem>();
			for (int i = items.Length; i-- > 0;)
			{
				items[i].Register();
			}
			GameObject formerParent = null;
			if (base.transform.parent != null)
			{
				formerParent = base.transform.parent.gameObject;
			}
			// Set before the anchor check, so packs without anchors end up under the UI root.
			base.transform.parent = UI.instance.transform;
			tk2dCameraAnchor[] anchors = GetComponentsInChildren<tk2dCameraAnchor>();
			int anchorCount = anchors.Length;
			if (anchorCount > 0)
			{
				base.transform.parent = UI.camera.transform;
				while (anchorCount-- > 0)
				{
					anchors[anchorCount].AnchorCamera = UI.camera;
				}
			}
			if (formerParent != null)
			{
				UnityEngine.Object.Destroy(formerParent);
			}
			// Destroy is deferred to the end of the frame, so the lines below still run.
			UnityEngine.Object.Destroy(this);
			Puppet puppet = GetComponent<Puppet>();
			if (puppet != null)
			{
				PuppetMaster.WaitToDo(puppet.UpdateBehaviours);
			}
			// Reassigning transform.parent keeps world position, so the serialized local position
			// is restored afterwards.
			base.transform.localPosition = localPosition;
		}
	}

	internal void Fresh()
	{
		isFresh = true;
		StartCoroutine(UnFresh());
	}

	protected IEnumerator UnFresh()
	{
		yield return new WaitForEndOfFrame();
		isFresh = false;
	}

	private void OnDestroy()
	{
		instantiatedPacks.Remove(base.name);
	}
}
