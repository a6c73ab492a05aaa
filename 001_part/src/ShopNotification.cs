/*
 * Toggles the "visual" child from Master.caller.Echo(toEcho), rechecked on enable and on every
 * shopUpdated message.
 */
using UnityEngine;

public class ShopNotification : MonoBehaviour {

    public string toEcho = "checkCanBeBought";
    GameObject visual;

    void Awake()
    {
        visual = transform.Find("visual").gameObject;
        Master.caller.Listen("shopUpdated", OnEnable);
    }

    void OnEnable ()
    {
        if (visual == null||Master.caller == null)
            return;
        visual.SetActive(Master.caller.Echo(toEcho));
    }

}
