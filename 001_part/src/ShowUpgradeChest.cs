/*
 * While chestLevel is below keysForChest.Length - 1, shows the chest button. When
 * FPI.inst.ChestCanBeUpgraded is false, the "shader" overlay covers it and it is unavailable. At
 * the top level the button is hidden, and this is rechecked on enable and on updateUpgradeChest.
 */
using UnityEngine;

public class ShowUpgradeChest : MonoBehaviour
{
    Renderer shader;
    Vector3 origPos;
    UIButton bt;
    void Awake()
    {
        shader = transform.Find("shader").GetComponent<Renderer>();
        origPos = shader.transform.localPosition;
        Master.caller.Listen("updateUpgradeChest", OnEnable);
        bt = GetComponentInChildren<UIButton>();
    }

    void OnEnable()
    {
        if (SaveObject.Get<Progress>().chestLevel < ShopStats.keysForChest.Length - 1)
        {
            shader.enabled = !FPI.inst.ChestCanBeUpgraded();
            bt.available = !shader.enabled;
            bt.gameObject.SetActive(true);
        }
        else
        {
            bt.gameObject.SetActive(false);
            shader.enabled = false;
        }
    }

}
