/*
 * Shared behaviour for ring opponents. Start stores the instance in the static inst and may tween
 * the camera zoom. When a MovieClip is present, Start runs seventeen FakeUpdate calls with sounds
 * muted and a random time scale, then subscribes to the clip's "open", "normal" and "defend"
 * events. Those events set curStance, and "open" can switch the main character into paparazzi
 * mode. GetHit plays "hit" at a frame rate chosen by stance. OnDestroy stops the last sound and
 * clears inst only if it still points here.
 */
using UnityEngine;
using Chronos;
using System;
using DG.Tweening;

public class BasicRingOpponent : Base {

	protected virtual void Start(){
        // A destroyed opponent skips all setup, including registering as inst.
        if(destroyed)return ;
		Timeline autoTimeline = GetComponent<Timeline> (); 

		inst = this;
		// Clearing Tacorazzi.ready here means paparazzi mode needs it to be set again after this
		// opponent starts.
		Tacorazzi.ready = false;
		coll = GetComponentInChildren<FakeCollider>();
        // The zoom tween starts now and again after a delay of 2, only when zoomOutAmount is below
        // 1.
        if (zoomOutAmount < 1)
        {
            ZoomOut();
            pup.WaitToDo(() => ZoomOut(), 2);
        }

		clip = GetComponent<MovieClip> ();
		if (clip == null)
			return;
		clip.dontDoSounds = true;

		// Sounds stay muted through the FakeUpdate calls below, and the random scale returns to 1
		// once the listeners are attached.
		time.timeScale = UnityEngine.Random.Range (0f, 10f);

        if(clip == null)
            return;
        clip.clip.FakeUpdate();
        clip.clip.FakeUpdate();
        clip.clip.FakeUpdate();
        clip.clip.FakeUpdate();
        clip.clip.FakeUpdate();
        clip.clip.FakeUpdate();
        clip.clip.FakeUpdate();
        clip.clip.FakeUpdate();
        clip.clip.FakeUpdate();
        clip.clip.FakeUpdate();
        clip.clip.FakeUpdate();
        clip.clip.FakeUpdate();
        clip.clip.FakeUpdate();
        clip.clip.FakeUpdate();
        clip.clip.FakeUpdate();
        clip.clip.FakeUpdate();
        clip.clip.FakeUpdate();

        clip.Listen ("open", OnOpen);
		clip.Listen ("normal", OnNormal);
		clip.Listen ("defend", OnDefend);
		time.timeScale = 1;
		colIdentity = "opponent";

		// A Timeline found on the object is removed, and behaviours are refreshed after a delay of
		// 2.
		if (autoTimeline != null) {
			Destroy (autoTimeline);
			PuppetMaster.WaitToDo (UpdateBeh, 2);
		}

		clip.dontDoSounds = false;
	}

	void UpdateBeh(){
		// Unity's == null catches an object destroyed during that delay.
		if (this == null)
			return;
		pup.UpdateBehaviours ();
	}

	void OnDefend(){
		curStance = "defend";
	}

	virtual protected void OnNormal(){
		curStance = "normal";
	}

	virtual protected void OnOpen(){
		curStance = "open";

		// Needs saved pepper, a ready Tacorazzi and a character not already in paparazzi mode.
		// Setting isPaparazzi then blocks repeats.
		if (SaveObject.Get<Progress> ().paparazziPepper > 0 && Tacorazzi.ready && !MainChar.instance.isPaparazzi) {
			clip.gotoAndPlay ("paparazziLoop", false);
			MainChar.instance.isPaparazzi = true;
			GameMaster.caller.Call ("UseTacorazzi");
		}
	}

	void updateTimeScale(){

	}

	public virtual void GetHit(){
		if (clip != null) {
			if (clip.lastSound)
				clip.lastSound.Stop ();

			// Open stance or a KO plays the hit at 30 fps; any other stance plays it at 300.
			if (curStance == "open" || isKO)
				clip.clip.settings.targetFPS = 30;
			else
				clip.clip.settings.targetFPS = 300;

			clip.clip.setAnimationWrapMode (GAFInternal.Core.GAFWrapMode.Once);
			clip.gotoAndPlay ("hit", false);
		}

		Vector3 colliderPos = coll.transform.position;
		transform.Translate (colliderPos - coll.transform.position);
	}

    public float zoomOutAmount = 1;
    private void ZoomOut()
    {
        var cam = GameHelper.instance.camera.GetComponent<tk2dCamera>();

        // Tweens the tk2d camera's ZoomFactor to zoomOutAmount over 0.4 seconds under the name
        // "ZoomCam".
        pup.Tween("ZoomCam", DOTween.To(
            () => { return cam.ZoomFactor; },
            (x) => { cam.ZoomFactor = x; },
            zoomOutAmount, 0.4f).SetEase(Ease.InOutBack));
    }

    virtual protected void OnDestroy()
    {
        if (clip && clip.lastSound)
            clip.lastSound.Stop();
        if (inst == this)
            inst = null;
	}

    public static BasicRingOpponent inst;
    public bool destroyed;
    public float cashToGive;
    protected bool prepping;
    public bool isKO;
	float lTimeScale;
    public string curStance;

    public MovieClip clip;
	public FakeCollider coll;
}
