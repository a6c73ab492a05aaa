/*
 * Shows the current speed against the max and enlarges the text by two added amounts, one for
 * exceeding the max and one for a sudden gain. It also reports mission values. Seconds over the
 * max are counted between SetSpeed calls, and seconds at or below 30 are counted each Update. A
 * default DateTime marks a timestamp as not yet set.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class Speedometer : MonoBehaviour {
	TextMeshPro curSpdT;
	TextMeshPro maxSpdT;
	float originalScale;

	float maxSpeed;

	float overflowScale, bigBoostScale;

	bool wasOverflowing, isOverflowingNoMore;

	System.DateTime lastUpdate;
	float speed;

	void Awake() {
        curSpdT = GetComponent<TextMeshPro>();
		maxSpdT = transform.Find("max").GetComponent<TextMeshPro>();

		originalScale = curSpdT.transform.localScale.x;
    }

	public void SetMaxSpeed(float maxSpeed) {
		maxSpdT.text = "/" + maxSpeed;
		this.maxSpeed = maxSpeed;
		SetSpeed(0, 0);
		lastUpdate = new System.DateTime();
	}

    public void SetSpeed(float speed, float prevSpeed) {
		if (speed > maxSpeed) {
			// With a max of 100, a speed of 175 gives 0.25 + 75/75 = 1.25, and the growth caps at
			// 1.75 once speed is 112.5 or more over the max.
			overflowScale = 0.25f + Mathf.Min((speed - maxSpeed) / 75 * 1f, 1.5f);
			curSpdT.color = Color.red;
			UpdateSpdScale();

			MissionMaster2.Set("speedOver", speed - maxSpeed);

			// SetMaxSpeed resets lastUpdate to default after its own SetSpeed call, so the
			// interval before the first real update is not counted.
			if (lastUpdate != new System.DateTime()) {
				MissionMaster2.Increment("timeOverSpeed", (float) (System.DateTime.Now - lastUpdate).TotalSeconds);
			}
		} else {
			MissionMaster2.Call("underMaxSpeed");

			if (overflowScale > 0) {
				MissionMaster2.Set("speedOver", 0);
				curSpdT.color = Color.white;
				PuppetMaster.Tween("scaleOverflowSpeed", DOTween.To(() => overflowScale, x => overflowScale = x, 0f, 0.275f), GameState.Play).SetEase(Ease.OutSine).OnUpdate(UpdateSpdScale);
			}
		}

		MissionMaster2.Set("curSpd", speed);

		if (speed - prevSpeed > 0 && !MainChar.instance.isLaunching) {
			// A gain of 10 gives 0.6, and a gain of 25 or more gives the 1.5 cap.
			bigBoostScale = Mathf.Clamp((speed - prevSpeed) / 25 * 1.5f, 0, 1.5f);
			PuppetMaster.Tween("scaleSpeedoSpeed", DOTween.To(() => bigBoostScale, x => bigBoostScale = x, 0f, 0.275f), GameState.Play).SetEase(Ease.InBack).OnUpdate(UpdateSpdScale);
		}
			
		curSpdT.text = ((int)speed).ToString();

		this.speed = speed;
		lastUpdate = System.DateTime.Now;
    }

	void OnEnable() {
		if(lastUpdate != new System.DateTime()) {
			
			// Restarts both timestamps so that time spent disabled is not counted, but only once
			// they have been set.
			lastUpdate2 = lastUpdate = System.DateTime.Now;
		}
	}

	void UpdateSpdScale() {
		float newScale = (originalScale + overflowScale + bigBoostScale);
		curSpdT.transform.localScale = new Vector3(newScale, newScale, 1);
	}

	System.DateTime lastUpdate2;
	void Update() {
		// Keeping lastUpdate2 current while paused leaves the pause out of timeUnderSpeed.
		if(PuppetMaster.gameState == GameState.Paused) {
			lastUpdate2 = System.DateTime.Now;
			return;
		}

		if(speed > 30) MissionMaster2.Call("overSpeed");
		else {
			if(lastUpdate2 != new System.DateTime()) 
				MissionMaster2.Increment("timeUnderSpeed", (float) (System.DateTime.Now - lastUpdate2).TotalSeconds);
		}
		lastUpdate2 = System.DateTime.Now;
	}
}
