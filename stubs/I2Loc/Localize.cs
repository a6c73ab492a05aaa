// Stand-in for I2 Localization (I2.Loc): no language source is loaded, so a term has no
// translation and shows as itself.
using TMPro;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static string GetTermTranslation(string Term) { return Term; }
    }

    /// <summary>Shows a term's translation on the text of its object.</summary>
    public class Localize : MonoBehaviour
    {
        public void SetTerm(string primary)
        {
            string shown = LocalizationManager.GetTermTranslation(primary);
            TextMeshPro tmp = GetComponent<TextMeshPro>();
            if (tmp != null) { tmp.text = shown; return; }
            TextMesh mesh = GetComponent<TextMesh>();
            if (mesh != null) mesh.text = shown;
        }
    }
}
