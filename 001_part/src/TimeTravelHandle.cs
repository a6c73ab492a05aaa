/*
 * Simulates a lever whose shaft rotates about z between 216 and 330 degrees, with a tipping point
 * at 250. Each LateUpdate sets the angular speed vR one of two ways. While the handle is dragged
 * (between BeginHandle and EndHandle), vR follows the mouse. Otherwise the shaft drifts away from
 * the tipping point. vR is then capped near the tipping point, clamped to the angle range, applied
 * to the shaft and damped. Reaching minAngle asks once for a new-game confirmation and releases
 * the handle. The handle is pinned to the shaft's socket every frame, and Reset returns the shaft
 * to maxAngle whenever the object is enabled.
 */
#pragma warning disable
using DG.Tweening;
using UnityEngine;

public class TimeTravelHandle : MonoBehaviour
{
	private float minAngle = 216f;

	private float maxAngle = 330f;

	private float maxSpeedWhenLousse = 8f;

	private float maxSpeedWhenTipping = 2f;

	/// <summary>
	/// The speed cap eases from 8 down to 2 within 40 degrees of the tipping point, on both sides
	/// (210–250 and 250–290).
	/// </summary>
	private float tippingInfluence = 40f;

	private float tippingPoint = 250f;

	private Transform handle;

	private Transform handleSocket;

	private Transform shaft;

	private float angleDiff;

	private float speedAddAfterTipping;

	private bool handling;

	/// <summary>
	/// Degrees added to the shaft's z angle each LateUpdate.
	/// </summary>
	private float vR;

	private bool atActivation;

	private bool lastTipSideWasUp;

	private void Awake()
	{
		handle = transform.Find("handle");
		shaft = transform.Find("shaft");
		handleSocket = shaft.Find("handleSocket");
	}

	private void LateUpdate()
	{
		if (handling)
		{
			HandleUpdate();
		}
		else if (!handling)
		{
			NoHandleUpdate();
		}
		Vector3 eulerAngles = shaft.rotation.eulerAngles;
		float z = eulerAngles.z;
		float tipFactor = 0f;
		float speedCap = maxSpeedWhenLousse;
		// Looks half a step ahead. For example, z=230 and vR=-4 give aheadZ=228, so
		// tipFactor=(228-210)/40=0.45 and speedCap=Lerp(8,2,0.45)=5.3.
		float aheadZ = z + vR * 0.5f;
		if (z > tippingPoint)
		{
			// Above the point the factor grows toward 250. For example, z=270 and vR=0 give
			// (290-270)/40=0.5, so the cap is 5.
			tipFactor = (tippingPoint + tippingInfluence - aheadZ) / tippingInfluence;
			speedCap = Mathf.Lerp(maxSpeedWhenLousse, maxSpeedWhenTipping, Mathf.Clamp01(tipFactor));
		}
		else
		{
			float influenceStart = tippingPoint - tippingInfluence;
			tipFactor = (aheadZ - influenceStart) / tippingInfluence;
			speedCap = Mathf.Lerp(maxSpeedWhenLousse, maxSpeedWhenTipping, Mathf.Clamp01(tipFactor));
		}
		if (z > tippingPoint)
		{
			// Above the tipping point, downward speed is capped by speedCap while upward speed may
			// reach 8 plus the crossing boost; downward motion is also damped toward zero.
			vR = Mathf.Clamp(vR, 0f - speedCap, maxSpeedWhenLousse + speedAddAfterTipping);
			if (vR < 0f)
			{
				if (lastTipSideWasUp && 0f - speedCap == vR)
				{
					AudioController.Play("PPG_SFX_TimeTravelHandleMid");
				}
				vR = Mathf.Lerp(vR, 0f, Mathf.Clamp01(tipFactor + 0.25f) * 0.5f);
			}
		}
		else
		{
			vR = Mathf.Clamp(vR, 0f - maxSpeedWhenLousse - speedAddAfterTipping, speedCap);
			if (vR > 0f)
			{
				vR = Mathf.Lerp(vR, 0f, Mathf.Clamp01(tipFactor + 0.25f) * 0.5f);
			}
		}
		// lastTipSideWasUp is true when z is below 250. Crossing the point plays a click and
		// grants a +4 speed allowance, which tweens to 0 over 0.1 s.
		if ((z < tippingPoint) != lastTipSideWasUp)
		{
			lastTipSideWasUp = z < tippingPoint;
			AudioController.Play("PPG_SFX_TimeTravelHandleMid");
			speedAddAfterTipping = 4f;
			DOTween.To(() => speedAddAfterTipping, x => speedAddAfterTipping = x, 0f, .1f);
		}
		// When released, the shaft is pushed away from the tipping point: down toward minAngle
		// when below it, up toward maxAngle when above it.
		if (!handling && tipFactor > 0f)
		{
			if (lastTipSideWasUp)
			{
				vR -= tipFactor;
			}
			else
			{
				vR += tipFactor;
			}
		}
		// At the top the angle snaps to 330. A released shaft moving at 2 or more bounces back at
		// a quarter of its speed (vR=6 becomes -1.5); otherwise it stops.
		if (eulerAngles.z + vR >= maxAngle)
		{
			eulerAngles.z = maxAngle;
			if (vR < 2f || handling)
			{
				vR = Mathf.Min(0f, vR);
			}
			vR = Mathf.Abs(vR) * -0.25f;
		}
		else if (eulerAngles.z + vR <= minAngle)
		{
			vR = Mathf.Max(0f, vR);
			eulerAngles.z = minAngle;
		}
		eulerAngles.z += vR;
		shaft.rotation = Quaternion.Euler(eulerAngles);
		// atActivation makes the activation fire once until the shaft leaves minAngle again.
		if (eulerAngles.z <= minAngle)
		{
			HandleAtActivationPoint();
		}
		else
		{
			atActivation = false;
		}
		// Loses 4% of its speed every frame.
		vR *= 0.96f;
		handle.position = handleSocket.position + new Vector3(0f, 0f, -0.1f);
	}

	private void HandleAtActivationPoint()
	{
		if (!atActivation)
		{
			atActivation = true;
			FPI.inst.ShowAreYouSureNewGame();

			EndHandle();
			AudioController.Play("PPG_SFX_TimeTravelHandleEnd");
		}
	}

	private void NoHandleUpdate()
	{
		if (shaft.rotation.eulerAngles.z > tippingPoint)
		{
			vR += 0.2f;
		}
		else
		{
			vR -= 0.2f;
		}
	}

	public void BeginHandle()
	{
		AudioController.Play("PPG_SFX_timeTravelHandleBegin");
		handling = true;
		float angleWithMouse = GetAngleWithMouse();
		// Keeps the grab offset so the shaft does not jump to the mouse angle.
		angleDiff = shaft.rotation.eulerAngles.z - angleWithMouse;
	}

	private float GetAngleWithMouse()
	{
		Vector2 toMouse = UI.camera.ScreenToWorldPoint(Input.mousePosition) - shaft.position;
		// Clamping x to 20..200 keeps the measured direction to the right of the shaft.
		toMouse.x = Mathf.Clamp(toMouse.x, 20f, 200f);
		return GameMaster.DirectionToRotation(toMouse).eulerAngles.z;
	}

	public void EndHandle()
	{
		handling = false;
	}

	public void HandleUpdate()
	{
		float z = shaft.rotation.eulerAngles.z;
		// Aims at the mouse angle plus the offset, limited to the max step. For example, z=300
		// with a target of 280 gives Clamp(280, 292, 308)=292, so vR=-8.
		vR = Mathf.Clamp(GetAngleWithMouse() + angleDiff, z - (maxSpeedWhenLousse + speedAddAfterTipping), z + (maxSpeedWhenLousse + speedAddAfterTipping)) - z;
	}

	private void OnEnable()
	{
		Reset();
	}

	public void Reset()
	{
		Vector3 eulerAngles = shaft.rotation.eulerAngles;
		eulerAngles.z = maxAngle;
		shaft.rotation = Quaternion.Euler(eulerAngles);
		handle.position = handleSocket.position + new Vector3(0f, 0f, -0.1f);
	}
}
