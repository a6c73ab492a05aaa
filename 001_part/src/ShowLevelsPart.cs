/*
 * One level mark: it shows its number as plain text, or when acquired hides that text and shows
 * the number on the gotTag stamp, with the delimiter placed half a span to the right.
 */
using UnityEngine;

public class ShowLevelsPart : MonoBehaviour {

    tk2dTextMesh text;
    GameObject stamp;
    Transform delimiter;
    tk2dTextMesh stampText;
    void Awake()
    {
        delimiter = transform.Find("delimiter");
        stamp = transform.Find("gotTag").gameObject;
        text = GetComponent<tk2dTextMesh>();
        stampText = stamp.transform.GetComponentInChildren<tk2dTextMesh>();
    }
    internal void start(float spanPerLevel, int level, bool acquired)
    {
        // References are set up on demand, because start can run before Unity calls Awake on an
        // inactive object.
        if (delimiter==null)
        {
            var holder = transform.parent;
            transform.parent = null;
            Awake();
            transform.parent = holder;
        }
        delimiter.localPosition = new Vector3(spanPerLevel * 0.5f, 0,0);
        stamp.SetActive(acquired);
        if (acquired)
        {
            text.text = "";
            stampText.text = level.ToString();
        }
        else
        {
            text.text = level.ToString();
        }
    }
}
