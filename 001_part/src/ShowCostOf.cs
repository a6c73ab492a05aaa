/*
 * Fills the price text for an item from Kong.GetItemPrice. When Progress.currentSale names this
 * item, it shows the flash price, the regular price struck through, and a percent-off label. That
 * percentage is parsed from the first number in each price string and snapped to a nearby common
 * value. UpdateDisplay switches the item and reruns OnEnable, and ShowCostPoptart instead shows a
 * fixed price of 1 with a currency sprite.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using TMPro;

public class ShowCostOf : MonoBehaviour
{
    public string item;
    public TextMeshPro fullPriceText;
    public GameObject discountSymb;
    public TextMeshPro discountText;
    public TextMeshPro discountPercentText;
    Material[] lastMaterial;
    Material[] lastMaterialDiscount;
    tk2dSprite currencySprite;
    string originalSprite;
    Renderer currencySpriteDiscount;
    AlignMe align;
    
    void Awake()
    {
        currencySprite = fullPriceText.transform.Find("item").GetComponent<tk2dSprite>();
        originalSprite = currencySprite.CurrentSprite.name;
        currencySpriteDiscount = discountText.GetComponentInChildren<tk2dSprite>().GetComponent<Renderer>();
        align = GetComponentInChildren<AlignMe>();
        // Both currency icons start hidden; only ShowCostPoptart turns the main one back on.
        currencySpriteDiscount.enabled = currencySprite.GetComponent<Renderer>().enabled = false;
    }

    void DecideDisplayMode()
    {
    }

    void CannotShowCurrency()
    {
        FallbackToDynamic(fullPriceText);
        FallbackToDynamic(discountText);
    }
    bool couldShowCurrency = true;

    void CanShowCurrency()
    {
        UnFallbackToDynamic(fullPriceText);
        UnFallbackToDynamic(discountText);
    }


    public void UpdateDisplay(string item)
    {
        this.item = item;
        currencySprite.GetComponent<Renderer>().enabled = false;
        this.OnEnable();
        GetComponentInChildren<AlignMe>().GetRends();
    }

    void OnEnable()
    {
        DecideDisplayMode();
        var price = Kong.GetItemPrice(item);
        bool sale = SaveObject.Get<Progress>().currentSale == item;
        discountSymb.SetActive(sale);
        discountPercentText.gameObject.SetActive(sale);
        align.GetRends();
        var salePrice = Kong.GetItemPrice(item, "flash");

        if (sale)
        {
            fullPriceText.text = salePrice;
            discountText.text = "<s>" + price + "</s>";
            // Matches digits with optional dot or comma groups, so "$4.99" gives "4.99".
            // float.TryParse follows the current culture, and any parse failure shows "??".
            var regexSearchTerm = @"\d+([.,]\d+)*";
            Regex numberPattern = new Regex(regexSearchTerm);

            var oldDigits = numberPattern.Match(price).Value;
            var saleDigits = numberPattern.Match(salePrice).Value;
            float oldValue, saleValue;
            if (!float.TryParse(oldDigits, out oldValue) || !float.TryParse(saleDigits, out saleValue))
            {
                discountPercentText.text = ("??");
                return;
            }
            // For example, 4.99 on sale for 2.49 gives 2.49 / 4.99 * 100 = 49.9, which rounds to
            // 50, so the label reads 50% off.
            int percentOff = 100 - Mathf.RoundToInt(saleValue / oldValue * 100);
            // Values strictly within 3 of 66, 50, 33, 25 or 75 snap to it: 48 becomes 50, while 47
            // stays 47.
            percentOff = ReturnRounded(percentOff, 66);
            percentOff = ReturnRounded(percentOff, 50);
            percentOff = ReturnRounded(percentOff, 33);
            percentOff = ReturnRounded(percentOff, 25);
            percentOff = ReturnRounded(percentOff, 75);


            discountPercentText.text = ("-" + percentOff + "% ");

        }
        else
        {
            fullPriceText.text = price;
        }
    }

    void FallbackToDynamic(TextMeshPro otm)
    {
        
        otm.Fallback();
    }
    void UnFallbackToDynamic(TextMeshPro otm)
    {
        otm.UnFallback();
    }

    int ReturnRounded(int number, int target)
    {
        if (Mathf.Abs(number - target) < 3)
        {
            number = target;
        }
        return number;
    }

    /// <summary>
    /// Shows a price of 1 with the holiday currency sprite, hides the sale markers and undoes the
    /// text fallback on both price texts.
    /// </summary>
    internal void ShowCostPoptart()
    {
        currencySprite.GetComponent<Renderer>().enabled = true;
        currencySprite.SetSprite("currency_popTart_nyan_holiday");

        couldShowCurrency = true;
        CanShowCurrency();
        fullPriceText.text = "1";
        discountSymb.SetActive(false);
        discountPercentText.gameObject.SetActive(false);
    }
    public bool debugTest = false;
    bool prevdebugTest = false;
}
