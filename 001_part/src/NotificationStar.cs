/*
 * Drives a notification star from its pop on screen to a slot in the star tray, then out again. Go
 * places it under the UI camera, plays a spin and colour pulse, switches to a damped spring toward
 * a scattered point, and later calls PopMe2. PopMe2 flies the star to a tray slot and applies the
 * candy, rift, phone or plain styling. The static numStars count is shared by all stars and picks
 * each star's slot. Once in the tray the star bobs until OnNatureCalled or gotoTarget flies it
 * away and pools it.
 */
using UnityEngine;
using DG.Tweening;

public class NotificationStar : CashBag {
	public int delay=0;
	float phase;
	Vector3 target;
	float vX2;
	float vY2;
	bool isBig;

	public bool isCandy;
	public bool isRift;
	public bool isRiftStar;
	public bool isMissionPhone;

	public float distance;

	public tk2dSpriteCollectionData sprCol;
    /// <summary>
    /// Shared by every star. Each PopMe2 takes the current value as its tray slot and then
    /// increments it.
    /// </summary>
    static public int numStars;



    protected override void OnInstantiate(){
		base.OnInstantiate ();
		spr.scale = Vector3.one;
        if (isRift)
        {
            // The rift variant shows the floor as riftLevel plus one, so level 0 reads 1.
            Transform floorLabel = trans.Find("whatFloor");
            floorLabel.GetComponent<TMPro.TextMeshPro>().text = (GameHelper.instance.riftLevel+1).ToString();
        }
	}

    Vector3 targetPos;
	protected override void PopMe2()
    {
        // The tray flight set up after this block starts at once; only the styling and listeners
        // in here wait for delay.
        pup.WaitToDo(() =>
        {
            transform.localScale = new Vector3(1, 1, 1);

            // Clears the Homein spring that Go registered under the same key, so it does not fight
            // the tray flight; fajitaAtDestination later reuses the key for bobbing.
            pup.SetUpdate(null, "updateFloat", UpdatePhase.Update);
            UI.Get<AlignMe>("starTray").GetRends();
            RotateLeft();
            if (isCandy)
            {
                pup.WaitToDo(() =>
                {
                    spr.SetSprite(sprCol, "ui_fx_unlocknotif_timecandy_small");
                    pup.CancelTween("ScaleDown");
                    spr.scale = Vector3.one;
                    pup.CancelTween("ColorToBlack");
                    // Doubling the colour brightens the sprite before it eases down to 0.33 grey,
                    // after which ColorTweenWhite starts the endless grey pulse.
                    spr.color = spr.color * 2;
                    pup.Tween("ColorToBlack", spr.DOSpriteColor(new Color(0.33f, 0.33f, 0.33f), 0.4f).SetEase(Ease.InOutSine).OnComplete(ColorTweenWhite));

                }, 15);
                // Lets other code find this star through an echo on callCandy, and makes a
                // businessInMissionScreen echo answer true while the star exists.
                GameMaster.caller.ListenEcho<NotificationStar>("callCandy", ReturnMe);
                GameMaster.caller.ListenEcho("businessInMissionScreen", ReturnTrue);
            }
            else if (isRift)
            {
                pup.WaitToDo(() =>
                {
                    spr.SetSprite(sprCol, "ui_fx_unlocknotif_rift");
                    pup.CancelTween("ColorToBlack");
                    spr.color = spr.color * 2;
                    pup.Tween("ColorToBlack", spr.DOSpriteColor(new Color(0.33f, 0.33f, 0.33f), 0.4f).SetEase(Ease.InOutSine).OnComplete(ColorTweenWhite));

                }, 15);
                GameMaster.caller.ListenEcho<NotificationStar>("callRiftAdd", ReturnMe);
                GameMaster.caller.ListenEcho("businessInMissionScreen", ReturnTrue);
            }
            else if (isMissionPhone)
            {
                pup.WaitToDo(() =>
                {

                    pup.Tween("ScaleDownAgain", trans.DOScale(new Vector3(0.5f, 0.5f, 1), 0.3f).OnComplete(SetPhoneToFinal));
                }, 15);               
            }
            else
            {
                pup.WaitToDo(() =>
                {

                    spr.SetSprite("ui_fx_unlocknotif_star_small");
                }, 15);
                
            }

            if (isRiftStar)
            {
                GameMaster.caller.ListenEcho<NotificationStar>("callRiftStar", ReturnMe);
                GameMaster.caller.ListenEcho("businessInMissionScreen", ReturnTrue);
            }
            // Candy stars settle at 0.35 scale and the rest at full size.
            if (!isCandy)
			    pup.Tween("ScaleDown", trans.DOScale(new Vector3(1f, 1f, 1f), 0.3f));
            else
                pup.Tween("ScaleDown", trans.DOScale(new Vector3(0.35f, 0.35f, 1f), 0.3f));
            // After a wait of 40 this star stops answering aBagThere; if no other listener still
            // answers, the level is marked finishable and canFinish is broadcast.
            GameMaster.allPlaysPuppet.WaitToDo(()=>{
				GameMaster.caller.CancelListenEcho ("aBagThere", onBagThere);
				if (!GameMaster.caller.Echo ("aBagThere")) {
					GameHelper.instance.canFinish = true;
					GameMaster.caller.Call("canFinish");
				}
			},40);
		},delay);

		targetPos = UI.Get<AlignMe>("starTray").transform.position;

        // Each star sits 70 units right of the one before: with two stars already placed, this one
        // goes 140 right of the tray origin.
        targetPos.x += 70 * numStars;
        numStars++;


        // Only x and y count toward the distance, so a z gap does not lengthen the flight.
        distance = ((Vector2)(transform.position - targetPos)).magnitude;

        // distance is tweened to zero over 0.88 and UpdateGoToTray turns it into a position on
        // each step.
        pup.Tween("tween", DOTween.To(()=> distance, x=> distance= x, 0f, 0.88f).OnComplete(fajitaAtDestination).SetEase(Ease.InOutQuart).OnUpdate(UpdateGoToTray));
    }

    void SetPhoneToFinal() {
        trans.localScale = Vector3.one;
        spr.SetSprite("ui_fx_unlocknotif_missions_small");
    }

    /// <summary>
    /// Puts the star on the line from the slot through its current position at the tweened
    /// distance, then moves it halfway there. For example, 120 out with distance 100 gives 110, so
    /// the approach lags smoothly.
    /// </summary>
    void UpdateGoToTray() {
       
        Vector2 fromTarget = (transform.position - targetPos);

        Vector3 onPath = targetPos + (Vector3)fromTarget.normalized * distance;

        transform.position = Vector3.Lerp(onPath, transform.position, 0.5f);
    }



    bool ReturnTrue() {
        return true;
    }

    NotificationStar ReturnMe() {
        return this;
    }

	/// <summary>
	/// RotateLeft and RotateRight call each other, swinging between 25 and -25 degrees with a 0.1
	/// pause at each end, indefinitely.
	/// </summary>
	void RotateLeft(){
		pup.Tween ("RotateNotif", trans.DORotate (new Vector3 (0, 0, 25), 0.5f).SetEase (Ease.InOutQuad).SetDelay(0.1f).OnComplete (RotateRight));
	}

	void RotateRight(){
		pup.Tween ("RotateNotif", trans.DORotate (new Vector3 (0, 0, -25), 0.5f).SetEase (Ease.InOutQuad).SetDelay(0.1f).OnComplete (RotateLeft));
	}

	/// <summary>
	/// Adds a sine step on every update instead of setting an offset, so y itself drifts between
	/// its start and about 16 units above it, over roughly 126 updates per cycle.
	/// </summary>
	void UpdateFloat(){
		phase += 0.05f;
		Vector3 pos = transform.localPosition;
		pos.y += Mathf.Sin (phase) * 0.4f;
		transform.localPosition = pos;
	}

	void fajitaAtDestination(){
        pup.SetUpdate(UpdateFloat, "updateFloat", UpdatePhase.Update);
		transform.position = targetPos;
		transform.parent = UI.Get("starTray").transform;
		UI.Get<AlignMe>("starTray").GetRends();
	}
    
	/// <summary>
	/// Keeps the star on the same screen spot when moving from the gameplay camera to the UI
	/// camera, mirroring x when the screen is reversed: viewport x 0.2 becomes 0.8.
	/// </summary>
	public void SwitchToInterfaceCamera(){
		Vector3 viewportPos = Cameraman.inst.cam.WorldToViewportPoint (transform.position);
		if (GameHelper.instance.reverseScreen)
			viewportPos.x = 1 - viewportPos.x;
		
		transform.position = UI.camera.ViewportToWorldPoint(viewportPos);
		Vector3 z = transform.position;
		transform.position = z;
		transform.localScale *= 1.5f;
	}
    
	public override void Go(){
		AudioController.Play ("PPG_SFX_Gift_Icon_Popping");
		trans.Rotate (Vector3.zero);
		transform.parent = UI.camera.transform;
		Vector3 target = posToGo;
		// Scatters the target by -100 to 99 on each axis so stars don't stack; z is fixed at 300
		// in the UI camera's local space before conversion to world.
		target.x += UnityEngine.Random.Range (-100,100);
		target.y += UnityEngine.Random.Range (-100,100);
		target.z = 300;
		vX2 = vY2 = vX = vY = 0;
		spr.color = new Color (1, 1, 1, 1);
		transform.localScale = new Vector3 (3, 3, 1);
		// Pops from scale 3 down to 1 over 0.3 while going black.
		pup.Tween ("popScale", trans.DOScale (1, 0.3f).SetEase (Ease.OutQuad), spr.DOSpriteColor (new Color (0, 0, 0, 1), 0.3f).SetEase (Ease.InOutSine));
		this.target=transform.parent.TransformPoint(target);

		// Homing begins after a wait of 20 and the tray flight after 100.
		pup.WaitToDo (PopMe2, 100);
		pup.WaitToDo (()=>{pup.SetUpdate(Homein,"updateFloat");},20);
		// Spins -1155 degrees (about 3.2 turns) over 2.2, grows to 1.5 and back, and whitens
		// between 0.4 and 1.2. The black pulse below starts exactly when the whitening ends.
		pup.Tween ("MoveCenter", transform.DORotate (new Vector3 (0, 0, -1155), 2.2f, RotateMode.FastBeyond360).SetEase (Ease.InOutQuad), transform.DOScale (1.5f, 0.8f).SetEase (Ease.InOutQuad).SetDelay (0.4f), transform.DOScale (1f, 0.8f).SetEase (Ease.InOutQuad).SetDelay (1.2f), spr.DOSpriteColor (new Color (1f, 1f, 1f, 1), 0.8f).SetEase (Ease.InOutSine).SetDelay (0.4f));
		pup.Tween ("ColorToBlack", spr.DOSpriteColor (new Color (0, 0, 0, 1), 0.8f).SetEase (Ease.InOutSine).SetDelay (1.2f).OnComplete(ColorTweenWhite));             
    }

	/// <summary>
	/// Damped spring: each step pulls velocity toward the target by 0.006 of the x/y gap, then
	/// keeps 93% of it. At 100 units away that adds 0.6 of speed per step. z is not homed.
	/// </summary>
	void Homein(){
        transform.Translate(vX2, vY2, 0, Space.World);
		Vector2 distVect = (transform.position - target);
		vX2 -= distVect.x * 0.006f;
		vY2 -= distVect.y * 0.006f;
		vX2 *= 0.93f;
		vY2 *= 0.93f;
	}

	/// <summary>
	/// Ping-pongs between 0.33 and 0.66 grey every 0.45 under the color key.
	/// </summary>
	void ColorTweenBlack(){
		pup.Tween ("color", spr.DOSpriteColor (new Color (0.33f,0.33f,0.33f,1), 0.45f).OnComplete(ColorTweenWhite).SetEase (Ease.InOutSine));
	}

	void ColorTweenWhite(){
		pup.Tween ("color", spr.DOSpriteColor (new Color (0.66f,0.66f,0.66f,1), 0.45f).OnComplete(ColorTweenBlack).SetEase (Ease.InOutSine));
	}

	protected void PopMe3(){
		poolMe ();
	}

	/// <summary>
	/// Pineapple or Pollo natures mark the star as big, which makes StarFinished play the expanded
	/// glow.
	/// </summary>
	internal void ListenToNaturesCall(string nature)
    {
        Debug.Log("The star listens for: nature" + nature);
		GameMaster.caller.Listen ("nature"+nature	, OnNatureCalled);
		if (nature.Contains ("Pineapple") || nature.Contains ("Pollo")) {
			isBig = true;	
		}
	}

	/// <summary>
	/// Leaves the tray and first jumps 600 toward the camera, then flies to the UI camera's x and y
	/// over 0.6 while keeping that z.
	/// </summary>
	void OnNatureCalled(){
        transform.parent = null;
        UI.Get<AlignMe>("starTray").GetRends();
        Vector3 destination = UI.camera.transform.position;
		destination.z=transform.position.z-600;
		Vector3 start = transform.position;
		start.z -= 600;
		transform.position = start;
		pup.Tween ("MoveCenter", transform.DOMove (destination, 0.6f).SetEase (Ease.InQuad).OnComplete (StarFinished));
	}

    /// <summary>
    /// Flies to 10 units in front of target, then runs act before pooling, so act sees the star at
    /// its destination.
    /// </summary>
    public void gotoTarget(System.Action act, Vector3 target)
    {
        transform.parent = null;
        UI.Get<AlignMe>("starTray").GetRends();
        pup.Tween("MoveCenter", transform.DOMove(target+new Vector3(0,0,-10), 0.3f).SetEase(Ease.InQuad).OnComplete(()=> { act(); pup.Pool(); }));

    }

	void StarFinished(){
		GameObject glow=Puppet.instantiate("ui/card_glow", transform.position);
		if (isBig)
			glow.GetComponent<UIReactionExpandMeBrief> ().overrideOnEnable ();
		pup.Pool ();
	}

	void OnDestroy(){
		// Casting to object makes this a plain reference check, skipping any overloaded == on the
		// caller's type.
		if((object)GameMaster.caller!=null)GameMaster.caller.CancelListenEcho ("businessInMissionScreen", ReturnTrue);
		UI.Get<AlignMe>("starTray").GetRends();
	}

	/// <summary>
	/// Uses the same viewport mapping as SwitchToInterfaceCamera, but without the 1.5 scale-up.
	/// </summary>
	internal void TranslateToInterfaceCam()
	{
		Vector3 viewportPos = Cameraman.inst.cam.WorldToViewportPoint (transform.position);
		if (GameHelper.instance.reverseScreen)
			viewportPos.x = 1 - viewportPos.x;
		transform.position = UI.camera.ViewportToWorldPoint(viewportPos);
		Vector3 z = transform.position;
		transform.position = z;
	}
}
