/*
 * A cash bag that shows a tomato count and, after popping, pays out cash in batches of five. Go
 * hides the counter and clears the finish flags. PopMe2 shows the counter and schedules GiveCash,
 * which reschedules itself every 15 ticks, taking five tomatoes per payout. Once fewer than five
 * remain, FinishGiveCash shrinks the bag and returns it to the pool, only once per Go.
 */
#pragma warning disable
using System;
using System.Runtime.CompilerServices;
using DG.Tweening;
using UnityEngine;

public class TomatoCounter : CashBag
{
	private tk2dTextMesh text;
	private GameObject xGO;
	/// <summary>
	/// Stored as a float but only changed by whole steps, so ToString shows integers.
	/// </summary>
	private float number;
	private bool finished;
	private bool finished2;
	private bool ready;
	protected override void Awake()
	{
		base.Awake();
		text = transform.Find("x/counter").GetComponent<tk2dTextMesh>();
		xGO = transform.Find("x").gameObject;
	}

	protected override void Prepare()
	{

	}

	public override void Go()
	{
		base.Go();
		xGO.SetActive(false);
		finished = false;
		finished2 = false;
	}

	protected override void PopMe2()
	{
		Vector3 position = base.transform.localPosition;
		position.z = 100f;
		base.transform.localPosition = position;
		spr.color = new Color(0f, 0f, 0f, 1f);
		base.transform.localScale = new Vector3(1.4f, 1.4f, 1f);
		pup.Tween("pop", base.transform.DOScale(new Vector3(1f, 1f, 1f), 0.1f));
		xGO.SetActive(true);
		ready = true;
		pup.WaitToDo(new Action(GiveCash), 30, "waitTOGive", UpdatePhase.Update);
	}

	public void Set(int count)
	{
		number = count;
		text.text = number.ToString();
	}

	public void AddOne()
	{
		number += 1f;
		text.text = number.ToString();
		base.transform.localScale = new Vector3(1.4f, 1.4f, 1f);
		pup.Tween("pop", base.transform.DOScale(new Vector3(1f, 1f, 1f), 0.1f));
	}

	private void GiveCash()
	{
		// For example, 12 pays out twice (12→7→2) and then finishes. The already-scheduled next
		// call finds 2 and calls FinishGiveCash again, which finished2 ignores.
		if (number >= 5f)
		{
			AudioController.Play("BB3_SFX_Cactus_Activate", 0.8f);
			pup.WaitToDo(new Action(GiveCash), 15, "giveCash", UpdatePhase.Update);
			number -= 5f;
			MainChar.instance.receiveCashBag(base.transform, GummyStats.cashGummy, new Vector3(0f, 0f, 200f));
			base.transform.localScale = new Vector3(1.4f, 1.4f, 1f);
			pup.Tween("pop", base.transform.DOScale(new Vector3(1f, 1f, 1f), 0.1f));
			if (number < 5f)
			{
				FinishGiveCash();
			}
		}
		else
		{
			FinishGiveCash();
		}
	}

	private void FinishGiveCash()
	{
		if (!finished2)
		{
			finished2 = true;
			pup.WaitToDo(delegate
			{
				// Shrinks to zero with a strong InBack overshoot after 0.2 s, then pools the
				// object.
				pup.Tween("ScaleDown", trans.DOScale(new Vector3(0f, 0f, 0f), 0.25f).SetEase(Ease.InBack, 5f).OnComplete(delegate
				{
						poolMe();
				}).SetDelay(0.2f));
			}, 15, null, UpdatePhase.Update);
		}
	}
}
