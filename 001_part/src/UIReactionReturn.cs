/*
 * Handles the "return" echo. It first selects the page closer on either close popup that is
 * showing. If this component's page is shown, it then calls the method named by function on UI.FPI
 * with that page and reports it as handled.
 */
using UnityEngine;
using System.Reflection;

public class UIReactionReturn : MonoBehaviour {

	UIPage page;
	public string function;

    MethodInfo SF;
    Object fpi;

	void Awake(){
        fpi = UI.FPI;
		// Looks the method up once, by name only; if it is not found, SF stays null and
		// CallFunction does nothing.
		SF = fpi.GetType().GetMethod(function);
		Master.caller.ListenEcho("return", OnReturn);
		page = GetComponentInParent<UIPage>();
	}

	bool OnReturn(){
		var popClose = UI.GetPage("pop_CloseMe");
		if(popClose!=null && popClose.isShown) popClose.GetComponentInChildren<PageCloser>().Select(false);

		popClose = UI.GetPage("pop_CloseMeTapToContinue");
		if(popClose!=null && popClose.isShown) popClose.GetComponentInChildren<PageCloser>().Select(false);

		// Returns false when this page is hidden, after closing any shown popups.
		if(!page.isShown) return false;
		CallFunction();
		return true;
	}

    void CallFunction(){        
        if(SF != null) SF.Invoke( fpi, new object[]{page} );
    }
}
