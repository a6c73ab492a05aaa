/*
 * Displays one mission slot as a card-like strip on a mission debrief page and runs its reward
 * sequence. Awake caches the original colours and subscribes to the global "ShowMissionStrips"
 * event. OnEnable binds the strip to the slot selected by `slot` and resubscribes its listeners.
 * On "ShowCompletedMissions" an accomplished or finished mission is highlighted. The slot's
 * "Collected" event starts a chain: candy tokens fly out (OnCollect), then after
 * "finishUpdateDustGauge" the tier cards open (OnCollect2), then after "missionFinished0" the
 * strip flips away and "missionFinished" is broadcast. "refreshMissions" rebinds the strip to its
 * slot and flips it back.
 */
using UnityEngine;
using DG.Tweening;

public class MissionStrip2 : MonoBehaviour {
	[SerializeField] int slot;
	/// <summary>
	/// Background tint applied by DisplayAccomplished; OnEnable restores the cached startColor
	/// instead.
	/// </summary>
	Color highlightColor = new Color(0.8980393f, 0.6509804f, 0.7843138f, 1f);
	MissionSlot2 missionSlot;
	MissionDisplayPart2[] allMyParts;
    Vector3 startPos;
    Tweener twe, cardPulse;
    Color startColor;
    Color startColorText;
    Renderer rend;
    AlignMe aligner;
    GameObject content;

	void Awake(){
		allMyParts = GetComponentsInChildren<MissionDisplayPart2> ();
		startPos = transform.localPosition;
		Master.caller.Listen ("ShowMissionStrips", OnShow);
		// The strip is detached from its parent while its start colours are read, and the original
		// parent is put back right after, so the hierarchy ends up unchanged.
		Transform oldParent = transform.parent;
		transform.parent = null;
		startColor = transform.Find ("bg").GetComponent<tk2dSlicedSprite> ().color;
         startColorText =transform.Find ("content/description").GetComponent<TMPro.TextMeshPro>().color;
         content = transform.Find ("content").gameObject;
		transform.parent = oldParent;
        rend = transform.Find("content/highlight").GetComponent<Renderer>();
    }

	/// <summary>
	/// Only strips that are active, hold a mission, and whose mission is accomplished or finished
	/// react; all others return early.
	/// </summary>
	void OnShowCompletedStage1(){
		if (!gameObject.activeInHierarchy) {
			return;
		}
		if (missionSlot.mission == null) {
			return;
		}
		if (missionSlot.mission.state != Mission2State.accomplished && missionSlot.mission.state != Mission2State.finished) {
			return;
		}
        // The parent AlignMe is turned off for the celebration and turned back on in OnCollect.
        aligner = GetComponentInParent<AlignMe>();
        if (aligner != null)
        {
            aligner.enabled = false;
        }
        // The parent page's CanContinue0 is scheduled after 200 under the "canContinueShotgun"
        // tag; this pattern repeats throughout the class, and OnCandiesDistributed and OnCollect2
        // cancel by that tag.
        PuppetMaster.WaitToDo(GetComponentInParent<MissionPageForDebrief>().CanContinue0, 200, "canContinueShotgun");
        // The celebration is staggered by slot index, so with slot 0 it starts at once and with
        // slot 3 it starts after a delay of 30.
        PuppetMaster.WaitToDo(() =>
        {
            PuppetMaster.WaitToDo(() =>
            {
                // Any exception thrown by CanContinue0 here is swallowed.
                try
                {
                    GetComponentInParent<MissionPageForDebrief>().CanContinue0();
                }
                catch
                {
                }
            }, 200, "canContinueShotgun");
            rend.enabled = true;
            AudioController.Play("BB3_SFX_Card_Flip_Celebration_03");
            // This is a quick punch: the strip scales to 1.1 in 0.02 and eases back to 1 over
            // 0.15.
            transform.DOScale(1.1000f, 0.02f).OnComplete(() =>
            {
                transform.DOScale(1, 0.15f);
            });
            // The highlight starts as fully transparent white, fades to opaque in 0.15, then fades
            // back out over 0.30 after a 0.05 delay.
            transform.Find("content/highlight").GetComponent<tk2dSlicedSprite>().color = new Color(1f, 1f, 1f, 0f);
            transform.Find("content/highlight").GetComponent<tk2dSlicedSprite>().DOColor(Color.white, 0.15f).OnComplete(() =>
            {
                transform.Find("content/highlight").GetComponent<tk2dSlicedSprite>().DOColor(new Color(1f, 1f, 1f, 0f), 0.30f).SetDelay(0.05f);
            });
            DisplayAccomplished();
        }, 10*slot);
    }
    /// <summary>
    /// Resets the strip's rotation and its parent's rotation. When no mission exists at all, the
    /// strip hides itself and waits for "refreshMissions" to be revived.
    /// </summary>
    void OnShow(){
        transform.rotation = new Quaternion();
        if (MissionPicker2.hasMission) {
			gameObject.SetActive (true);
		} else {
			// Cancelling before listening keeps Resurrect registered only once if OnShow fires
			// repeatedly.
			Master.caller.CancelListen ("refreshMissions", Resurrect);
			Master.caller.Listen ("refreshMissions", Resurrect);
			gameObject.SetActive (false);
		}
        transform.parent.rotation = new Quaternion();
    }
    
    /// <summary>
    /// Handler for the slot's "Collected" event, subscribed in OnEnable.
    /// </summary>
    void OnCollect(){
		if (!gameObject.activeInHierarchy) {
			return;
		}
        PuppetMaster.WaitToDo(() =>
        {
            PuppetMaster.WaitToDo(GetComponentInParent<MissionPageForDebrief>().CanContinue0, 200, "canContinueShotgun");
            if (aligner != null)
            {
                aligner.enabled = true;
            }
            // These two subscriptions drive the next steps: "finishUpdateDustGauge" continues the
            // chain to the tier cards, and "refreshMissions" rebinds the strip afterwards.
            Master.caller.Listen("refreshMissions", OnRefreshMissions);
            Master.caller.Listen("finishUpdateDustGauge", OnCandiesDistributed);
            Loto.isSuper = false;
            int total = (int)missionSlot.mission.GetCustomData("numTokens");
            GetComponentInParent<MissionPageForDebrief>().somethingMoved = true;
            // When the strip has no candy reward display, the token animation is skipped and the
            // chain moves straight on.
            if (transform.Find("content/rewardCandies") == null)
            {
                OnCandiesDistributed();
                return;
            }
            // The delay argument is evaluated when each task is scheduled. With numTokens = 3,
            // tokens are scheduled at delays 8, 4 and 0, so each token leaves at its own moment.
            while (total-- > 0)
            {
                PuppetMaster.WaitToDo(() =>
                {
                    PuppetMaster.WaitToDo(GetComponentInParent<MissionPageForDebrief>().CanContinue0, 200, "canContinueShotgun");
                    GetComponentInChildren<MissionCandies>().decrease();

                    // Each token decrements the candy counter, spawns a flying candy at the card
                    // (offset -100 on z), and sends it toward the mission candy icon. Dust is
                    // added only when the candy's act callback runs.
                    GameObject currencyCandy = Puppet.instantiate("MainCharEffects/currencyCandyDust");
                    currencyCandy.GetComponent<CurrencyCandy>().target = UI.Get("candyIconInMissions").transform;
                    currencyCandy.transform.position = transform.Find("content/rewardCandies/card").transform.position + new Vector3(0, 0, -100);
                    currencyCandy.GetComponent<CurrencyCandy>().init2();

                    // The previous pulse is killed first so that overlapping tokens restart the
                    // 1.5→1 scale punch instead of fighting over the scale.
                    if (cardPulse != null)
                    {
                        cardPulse.Kill();
                    }
                    transform.Find("content/rewardCandies/card").transform.parent.localScale = new Vector3(1.5f, 1.5f, 1f);
                    cardPulse = (transform.Find("content/rewardCandies/card").transform.parent).DOScale(new Vector3(1f, 1f, 1f), 0.15f);
                    currencyCandy.GetComponent<CurrencyCandy>().act = () =>
                    {
                        FPI.AddDustInMissionPage();
                    };
                }, 4*total);
            }
        }, 15);
	}
	/// <summary>
	/// One-shot continuation after the dust gauge finishes. It unsubscribes itself, clears any
	/// pending tagged CanContinue0 calls, and opens the tier cards after a delay of 10.
	/// </summary>
	void OnCandiesDistributed(){
        PuppetMaster.WaitToDo(GetComponentInParent<MissionPageForDebrief>().CanContinue0, 200, "canContinueShotgun");
        Master.caller.CancelListen ("finishUpdateDustGauge", OnCandiesDistributed);
        PuppetMaster.CancelWaitToDo("canContinueShotgun");
		PuppetMaster.WaitToDo (OnCollect2, 10);
	}

	/// <summary>
	/// Opens one card per mission tier. Tiers above 4 set Loto.isSuper, which OnCollect resets to
	/// false. Input is blocked until a delay of 60, and the card shade appears at a delay of 20.
	/// </summary>
	void OnCollect2(){
        PuppetMaster.CancelWaitToDo("canContinueShotgun");
        Master.caller.Listen("missionFinished0", OnCollectFinish);
		int total = missionSlot.mission.tier;
        if(total > 4) { Loto.isSuper = true; }
		PuppetMaster.WaitToDo (() => {
			UI.GetPage("ShadeForCards").Show();
		}, 20);
		UIControl.canControl = false;
		PuppetMaster.WaitToDo (() => {
			UIControl.canControl = true;
		}, 60);
		// The loop runs i = total down to 1, and ii copies i so each closure keeps its own value.
		// With tier 3, cards 3, 2 and 1 are scheduled at delays 15, 10 and 5, so card 1 opens
		// first. Each card also decrements the MissionTier counter.
		for (int i = total + 1; i-- > 1;) {
			int ii = i;
			PuppetMaster.WaitToDo (() => {
				AudioController.Play("cardFlip");
				FPI.inst.OpenCard(transform.Find("content/reward/card").position, ii, total);
				GetComponentInChildren<MissionTier>().decrease();
			}, ii * 5);
		}
	}

	/// <summary>
	/// Runs once per collection. It flips the strip edge-on (90° on x over 0.2, after a 0.2 delay)
	/// before announcing that the mission is finished.
	/// </summary>
	void OnCollectFinish(){
        Master.caller.CancelListen("missionFinished0", OnCollectFinish); // to do once
        transform.DORotate(new Vector3(90f,0,0), 0.2f).OnComplete(OnCollectFinishFinish).SetDelay(0.2f); ;
	}

	void OnCollectFinishFinish(){
        PuppetMaster.WaitToDo(GetComponentInParent<MissionPageForDebrief>().CanContinue0, 200, "canContinueShotgun");
        Master.caller.Call ("missionFinished");
        UI.GetPage("ShadeForCards").Hide();
        
    }
	/// <summary>
	/// One-shot handler registered in OnCollect. It rebinds to the slot through OnEnable and turns
	/// the strip face-on again only when some mission exists.
	/// </summary>
	void OnRefreshMissions(){
        PuppetMaster.WaitToDo(GetComponentInParent<MissionPageForDebrief>().CanContinue0, 200, "canContinueShotgun");
            Master.caller.CancelListen("refreshMissions", OnRefreshMissions);
            OnEnable ();
			if (MissionPicker2.hasMission) {
				transform.DORotate(new Vector3(0,0,0), 0.2f);
			}
	}

	/// <summary>
	/// Runs on every activation and on each explicit call from the refresh paths. Every Listen is
	/// preceded by a matching CancelListen, so repeated calls never stack handlers. The slot is
	/// fetched again each time, so a new mission placed in the slot is picked up.
	/// </summary>
	void OnEnable () {
		transform.Find ("bg").GetComponent<tk2dSlicedSprite> ().color = startColor;
		transform.Find ("content/description").GetComponent<TMPro.TextMeshPro>().color = startColorText;
		transform.Find ("content/cleared").GetComponent<Renderer> ().enabled = false;
        Master.caller.CancelListen ("ShowCompletedMissions", OnShowCompletedStage1);
		Master.caller.CancelListen ("refreshMissions", Resurrect);
		missionSlot = MissionPicker2.GetSlot (slot);
			missionSlot.caller.CancelListen("UpdateProgress", UpdateInfo);
			missionSlot.caller.CancelListen("Collected", OnCollect);
			missionSlot.caller.Listen("UpdateProgress", UpdateInfo);
			missionSlot.caller.Listen("Collected", OnCollect);
		Master.caller.Listen ("ShowCompletedMissions", OnShowCompletedStage1);
		// For an empty slot the content is hidden and OnDisable is called directly. This drops the
		// slot listeners just added while the object stays active, leaving Resurrect to wait for
		// the next refresh.
		if (missionSlot.mission == null) {
			Master.caller.Listen("refreshMissions", Resurrect);
			content.SetActive(false);
			OnDisable();
			return;
		}
		content.SetActive (true);
		UpdateInfo();
        // The highlight renderer stays off until OnShowCompletedStage1 turns it on.
        rend.enabled = false;
    }

	void DisplayAccomplished(){
		transform.Find ("bg").GetComponent<tk2dSlicedSprite> ().color = highlightColor;
		transform.Find ("content/description").GetComponent<TMPro.TextMeshPro>().color = Color.white;
		transform.Find ("content/cleared").GetComponent<Renderer> ().enabled = true;
	}

	/// <summary>
	/// Revives a strip once its slot has a mission and the parent is active. If the page had
	/// missions before, the strip first flips edge-on with an animation; otherwise it snaps to 90°.
	/// In both cases it then rebinds and rotates back to face-on through OnRefreshMissions.
	/// </summary>
	void Resurrect(){
		if (missionSlot.mission != null && transform.parent.gameObject.activeInHierarchy) {
            PuppetMaster.WaitToDo(GetComponentInParent<MissionPageForDebrief>().CanContinue0, 200, "canContinueShotgun");
            gameObject.SetActive (true);
			transform.parent.DORotate(new Vector3(0,0,0), 0.2f);
			Master.caller.CancelListen("refreshMissions", Resurrect);
			GetComponentInParent<MissionPageForDebrief>().somethingMoved = true;

			if (GetComponentInParent<MissionPageForDebrief> ().hadMissions) {
					transform.DORotate(new Vector3(90,0,0), 0.2f).OnComplete(()=> {
						OnEnable();
					OnRefreshMissions();
					FPI.inst.RegisterToCenter2(transform);
						});
			} else {
				transform.localRotation = Quaternion.Euler(new Vector3(90,0,0));
				OnEnable();
				OnRefreshMissions();
				FPI.inst.RegisterToCenter2(transform);
			}
		}
	}

	/// <summary>
	/// Depends on missionSlot having been assigned by OnEnable.
	/// </summary>
	void OnDisable(){
		Master.caller.CancelListen ("ShowCompletedMissions", OnShowCompletedStage1);
		missionSlot.caller.CancelListen("UpdateProgress", UpdateInfo);
		missionSlot.caller.CancelListen("Collected", OnCollect);
	}

	/// <summary>
	/// Pushes the slot's mission to every display part with updateProgress = false, walking the
	/// array from the last part to the first. An exception stops the loop silently, so parts with
	/// lower indices are not updated.
	/// </summary>
	public void UpdateInfo(){
		try {
			int i = allMyParts.Length;
			while (i-->0) {
				allMyParts[i].update(missionSlot.mission, false);
			}
		} catch {
            
		}
    }

    /// <summary>
    /// Removes the global Master.caller subscriptions that Awake, OnEnable and OnShow may have left
    /// behind.
    /// </summary>
    void OnDestroy() {

        Master.caller.CancelListen("ShowMissionStrips", OnShow);
        Master.caller.CancelListen("ShowCompletedMissions", OnShowCompletedStage1);
        Master.caller.CancelListen("refreshMissions", Resurrect);
    }
}

/// <summary>
/// Holds one slot's mission, where null means empty, and a per-slot event channel that the strip
/// listens on for "UpdateProgress" and "Collected".
/// </summary>
public class MissionSlot2{
    Caller _caller;
    /// <summary>
    /// The Caller is created lazily on first access, so every reader of one slot shares the same
    /// instance.
    /// </summary>
    public Caller caller {
        get {
            if (_caller == null)
            {
                _caller = new Caller();
            }
            return _caller;
        }
    }
    public Mission2 mission;
}
