using TMPro;
using UnityEngine;

/// <summary>
/// Shows a random tip from the unlocked tips (as per Progress.tipsAvailable).
/// </summary>

public class ShowControlledRandomTips : MonoBehaviour {


    TextMeshPro textMeshProRef;
    I2.Loc.Localize locRef;

    void Awake()
    {
        textMeshProRef = GetComponent<TextMeshPro>();
        locRef = GetComponent<I2.Loc.Localize>();
    }

    /// <summary>
    /// Picks an unlocked tip number and sets the term "tips for ppg N". tipsAvailable must not be
    /// empty, because Range(0, 0) returns 0 and the index then fails.
    /// </summary>
    public void ShowRandomTip ()
    {
        string term = "tips for ppg ";
        int tipAvailable = SaveObject.Get<Progress>().tipsAvailable[UnityEngine.Random.Range(0, SaveObject.Get<Progress>().tipsAvailable.Count)];
        locRef.SetTerm(term + tipAvailable.ToString());
    }

}
