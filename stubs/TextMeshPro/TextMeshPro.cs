// Stand-in for TextMesh Pro (TMPro): a text that draws nothing; it keeps its text and colour and
// tells TMPro_EventManager.TEXT_CHANGED_EVENT when its text changes.
using UnityEngine;

namespace TMPro
{
    [RequireComponent(typeof(RectTransform), typeof(MeshRenderer))]
    public class TextMeshPro : MonoBehaviour
    {
        string textValue = "";

        public string text
        {
            get { return textValue; }
            set
            {
                if ((value ?? "") == textValue) return;
                textValue = value ?? "";
                TMPro_EventManager.TEXT_CHANGED_EVENT.Call(this);
            }
        }

        public Color color { get; set; } = Color.white;
        public Renderer renderer { get { return GetComponent<MeshRenderer>(); } }

        /// <summary>The mesh is made as the text is set, so there is nothing left to update.</summary>
        public void ForceMeshUpdate() { }
    }
}
