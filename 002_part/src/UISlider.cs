/*
 * A slider button: selecting it registers a mouse-up handler and makes every LateUpdate project
 * the mouse onto the segment from point0 to point1. The result becomes percent in 0..1, which
 * moves peg and clips fill before Invoke is called. Releasing the mouse unselects it and removes
 * the handler.
 */
using UnityEngine;

public class UISlider : UIButton
{
	private bool isXAxis;

	private Vector2 minMax;

	public Transform point0;

	public Transform point1;

	public Transform peg;

	public tk2dClippedSprite fill;

	private bool isSelected;

	private float _percent;

	public float percent
	{
		get
		{
			return _percent;
		}
		set
		{
			_percent = value;
			if (fill != null)
			{
				fill.clipTopRight = new Vector2(value, 1f);
			}
			// 0 puts the peg on point0 and 1 on point1; the peg keeps its own z.
			Vector3 position = Vector3.Lerp(point0.position, point1.position, value);
			position.z = peg.position.z;
			peg.position = position;
		}
	}

	private void OnSelect(bool instant)
	{
		isSelected = true;
		Inputs.RegisterControl(InputPhase.ButtonUp, ControllerButton.MOUSE, 0, UnSelectOnMouseUp);
	}

	private void UnSelectOnMouseUp()
	{
		UnSelect();
		Inputs.UnRegisterControl(InputPhase.ButtonUp, ControllerButton.MOUSE, 0, UnSelectOnMouseUp);
	}

	public override void UnSelect(bool instant = false)
	{
		isSelected = false;
		SendMessage("OnUnSelect", instant, SendMessageOptions.DontRequireReceiver);
	}

	private void LateUpdate()
	{
		if (isSelected)
		{
			// The world point becomes a Vector2 here, so only x and y matter.
			ClosestPointOnLine(UI.camera.ScreenToWorldPoint(Input.mousePosition), out _percent);
			percent = _percent;
			Invoke();
		}
	}

	private Vector2 ClosestPointOnLine(Vector2 vPoint, out float percent)
	{
		Vector2 start = point0.position;
		Vector2 normalized = ((Vector2)point1.position - start).normalized;
		float length = Vector2.Distance(start, point1.position);
		// Example: point0 (0,0), point1 (4,0), mouse (3,5): the dot is 3, so percent is 0.75; a
		// mouse at (-2,1) clamps to 0.
		float along = Mathf.Clamp(Vector2.Dot(normalized, vPoint - start), 0f, length);
		percent = along / length;
		return start + normalized * along;
	}
}
