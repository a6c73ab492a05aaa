/*
 * Runs a popup that shows the rift number stepping from the saved value to one higher. The
 * MovieClip on the same object triggers two named events. "showMissions" hands control to the
 * debrief flow, and "bounceFloorNumber" hides the page and moves on to the next rift.
 */
using System;
using TMPro;
using UnityEngine;

public class NewFloorPopListener : MonoBehaviour
{
    private void Awake()
    {
        this.mc = base.GetComponent<MovieClip>();
        this.mc.Listen("showMissions", new Action(this.OnShowMissions));
        this.mc.Listen("bounceFloorNumber", new Action(this.EndThisPop));
    }

    private void OnShow(bool instant)
    {
        this.oldFloor.text = SaveObject.Get<Progress>().rift.ToString();
        // For example, a saved rift of 4 shows "4" and then "5".
        this.newFloor.text = ((int)SaveObject.Get<Progress>().rift + 1).ToString();
        this.rays.enabled = false;
        // The rays stay hidden until the delayed callback, which uses a wait of 15 in the late
        // update phase, turns them back on.
        PuppetMaster.WaitToDo(delegate ()
        {
            this.rays.enabled = true;
        }, 15, null, GameState.None, 0, UpdatePhase.Late);
        AudioController.Play("BB3_SFX_Pinata_Celebration_Chime");
    }

    private void EndThisPop()
    {
        base.GetComponent<UIPage>().Hide(true);
        FPI.inst.PopNextRift2();
    }

    private void OnShowMissions()
    {
        Debrief.inst.DecideNextDebriefScreen();
        base.GetComponent<UIReactionShade>().HideMe(false);
    }

    private MovieClip mc;

    public TextMeshPro newFloor;

    public TextMeshPro oldFloor;

    public Renderer rays;
}
