/*
 * Shows a mission's tier as text and counts it down, one step per reward card opened in
 * MissionStrip2.OnCollect2; the renderer hides once the count reaches zero or below.
 */
using UnityEngine;
using TMPro;

public class MissionTier : MissionDisplayPart2
{
    TextMeshPro txt;
    int number;
    
    private void Awake()
    {
        txt = GetComponent< TextMeshPro>();
        
    }

    public override void update(Mission2 mission2, bool updateProgress)
    {
        if (txt == null)
        {
            return;
        }
        // Progress-only refreshes are ignored unless this part is marked as a progress display.
        if (updateProgress && !isProgressDisplay)
        {
            return;
        }
        // The renderer is re-enabled even when the mission is null, in which case the text is left
        // unchanged.
        GetComponent<Renderer>().enabled = true;
        if (txt != null && mission2 != null)
        {
            txt.text = mission2.tier.ToString();
            number = mission2.tier;
        }
    }

    public void decrease()
    {
        number--;
        txt.text = number.ToString();
        if (number <= 0)
        {
            GetComponent<Renderer>().enabled = false;
        }
    }
}
