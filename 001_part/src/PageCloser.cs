/*
 * A button that hides its assigned page when selected and submits that page. Selection is refused
 * while isEnabled is off, while UIControl forbids input, and for 0.2 seconds after each enable.
 */
using UnityEngine;
using System.Collections;

public class PageCloser : UIButton {
    UIPage pageToClose;

    public bool isEnabled;
    bool finishedAppearing;

    public void SetPageToClose(UIPage page) {
        pageToClose = page;
    }

    private void OnEnable()
    {
        finishedAppearing = false;
        StartCoroutine(FinishedAppearing());
    }

    IEnumerator FinishedAppearing()
    {
        yield return new WaitForSeconds(0.2f);
        finishedAppearing = true;
    }

    override public bool Select(bool instant = false)
    {
        if (!isEnabled || !finishedAppearing) return false;
        if (!UIControl.canControl) return false;
        // SetPageToClose must have been called first; the page is hidden before the base selection
        // runs.
        pageToClose.Hide();

        return base.Select(instant);
    }

    protected override UIItem GetItemToSubmit()
    {
        return pageToClose;
    }
}
