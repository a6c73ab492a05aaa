/*
 * Chooses a flash sale. DecideForADiscount preloads the purchase page and runs checkSale two ticks
 * later. checkSale asks listeners for available items, picks one at random and records it as sold.
 * FinishSale waits for the next gameplay session before clearing the sale.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlashSale : MonoBehaviour {

    public static List<string> allSales = new List<string>();

    public static void DecideForADiscount(){
        UI.PreloadPage("sc_BuyWithMoney");
        PuppetMaster.WaitToDo(()=>{checkSale();}, 2);
    }

    public static void checkSale(){
        // Keeps the "everything" marker in the sold list.
        if (!SaveObject.Get<Times>().flashSold.Contains("everything")){
            SaveObject.Get<Times>().flashSold.Add("everything");
        }
        allSales.Clear();
        allSales = new List<string>(Master.caller.Echo<string>("EchoMoneyBuyAvailable"));
        // When no item is available, the sold history is reset to only the marker and the query
        // runs once more.
        if (allSales.Count == 0){
            SaveObject.Get<Times>().flashSold.Clear();
            SaveObject.Get<Times>().flashSold.Add("everything");
            allSales = new List<string>(Master.caller.Echo<string>("EchoMoneyBuyAvailable"));
        }
        if (allSales.Count == 0){
            // Still nothing, so the current sale ends at once.
            FinishSaleForReal();
            return;
        }
        SaveObject.Get<Progress>().currentSale = allSales[Random.Range(0,allSales.Count)];
        SaveObject.Get<Times>().flashSold.Add(SaveObject.Get<Progress>().currentSale);
        SaveObject.Get<Progress>().wasInSale = false;
    }

    public static void FinishSale(){
        // FinishSaleForReal removes this listener itself, so it runs only once.
        Master.caller.Listen("newGameplaySession", FinishSaleForReal);
    }

    public static void FinishSaleForReal(){
		Master.caller.CancelListen("newGameplaySession", FinishSaleForReal);
        SaveObject.Get<Progress>().currentSale = null;
        SaveObject.Get<Progress>().wasInSale = false;
    }
}
