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
        /// <summary>Tells whether the term has a translation; with no language source, none has.</summary>
        public bool SetTerm(string primary, string secondary = null)
        {
            string shown = LocalizationManager.GetTermTranslation(primary);
            TextMeshPro tmp = GetComponent<TextMeshPro>();
            TextMesh mesh = GetComponent<TextMesh>();
            if (tmp != null) tmp.text = shown;
            else if (mesh != null) mesh.text = shown;
            return false;
        }
    }
}
