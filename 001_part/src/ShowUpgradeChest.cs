using UnityEngine;

public class ShowUpgradeChest : MonoBehaviour
{
    Renderer myGO;
    Vector3 origPos;
    UIButton bt;
    void Awake()
    {
        myGO = transform.Find("shader").GetComponent<Renderer>();
        origPos = myGO.transform.localPosition;
        Master.caller.Listen("updateUpgradeChest", OnEnable);
        bt = GetComponentInChildren<UIButton>();
    }

    void OnEnable()
    {
        // Below the highest chest level, the button shows and the shader cover hides it whenever
        // an upgrade is possible; at the highest level, the button is hidden.
        if (SaveObject.Get<Progress>().chestLevel < ShopStats.keysForChest.Length - 1)
        {
            myGO.enabled = !FPI.inst.ChestCanBeUpgraded();
            bt.available = !myGO.enabled;
            bt.gameObject.SetActive(true);
        }
        else
        {
            bt.gameObject.SetActive(false);
            myGO.enabled = false;
        }
    }

}
