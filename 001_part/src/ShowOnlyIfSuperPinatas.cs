/*
 * Keeps the object active only while KongStats.sp equals isPositive, rechecking on enable and on
 * SuperPinataStateChanged.
 */
using UnityEngine;

public class ShowOnlyIfSuperPinatas : MonoBehaviour
{
    public bool isPositive;
    BuyWithMoneyButton myBuy;

    void Awake()
    {
        Master.caller.Listen("SuperPinataStateChanged", OnSuper);
        myBuy = GetComponent<BuyWithMoneyButton>();
    }

    private void OnSuper()
    {
        OnEnable();
    }

    void OnEnable ()
    {
        // With a BuyWithMoneyButton attached, it also tells the button to disappear when the
        // object is hidden and to reappear when shown.
        if (myBuy==null)
        {
            gameObject.SetActive(SaveObject.Get<KongStats>().sp == isPositive);
        }
        else
        {
            if(SaveObject.Get<KongStats>().sp != isPositive)
            {
                gameObject.SetActive(false);
                myBuy.SetDisappear(true);
            }
            else
            {
                gameObject.SetActive(true);
                myBuy.SetDisappear(false);
            }
        }
    }
}
