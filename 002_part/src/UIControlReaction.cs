/*
 * Calls a method on UI.FPI, chosen by name in function, with this object's UIItem whenever a
 * configured controller button repeats on an enabled control slot. Awake resolves the method by
 * reflection and finds the UIControl. OnEnable registers one handler per button and enabled slot
 * and stores a matching unregister closure; OnDisable runs them, and RefreshControls re-runs both
 * after the slots change.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UIControlReaction : MonoBehaviour
{
	private List<Action> unregisters = new List<Action>();

	protected UIItem myItem;

	[SerializeField]
	private ControllerButton[] buttons;

	[HideInInspector]
	public string function;

	private MethodInfo SF;

	private UnityEngine.Object fpi;

	private UIControl controls;

	private void Awake()
	{
		fpi = UI.FPI;
		// The resolved method is later invoked with a single UIItem argument.
		SF = fpi.GetType().GetMethod(function);
		controls = GetComponent<UIControl>();
		SetMyItem(gameObject);
	}

	internal void SetMyItem(GameObject value)
	{
		myItem = value.GetComponent<UIItem>();
	}

	private void OnEnable()
	{
		unregisters = new List<Action>();
		for (int i = buttons.Length; i-- > 0;)
		{
			for (int j = controls.controlSwitch.Length; j-- > 0;)
			{
				if (controls.controlSwitch[j])
				{
					// Copies give each closure its own indices; a for-loop variable is shared by
					// every iteration.
					int iCopy = i;
					int jCopy = j;
					// Slots are one-based: controlSwitch[0] registers slot 1.
					Inputs.RegisterControl(InputPhase.ButtonRepeat, buttons[iCopy], jCopy + 1, OnInput);
					unregisters.Add(delegate
					{
						Inputs.UnRegisterControl(InputPhase.ButtonRepeat, buttons[iCopy], jCopy + 1, OnInput);
					});
				}
			}
		}
	}

	public void RefreshControls()
	{
		OnDisable();
		OnEnable();
	}

	private void OnDisable()
	{
		for (int i = unregisters.Count; i-- > 0;)
		{
			unregisters[i]();
		}
		unregisters = new List<Action>();
	}

	private void OnInput()
	{
		if (controls.isAllActive)
		{
			SF.Invoke(fpi, new UIItem[1]
			{
				myItem
			});
		}
	}
}
