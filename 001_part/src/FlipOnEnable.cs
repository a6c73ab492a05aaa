/*
 * When the screen is reversed, mirrors vertically on enable and moves to a fixed local position.
 */
using UnityEngine;

public class FlipOnEnable : MonoBehaviour {

	void OnEnable () {
        if (GameHelper.instance.reverseScreen){
            transform.localScale = new Vector3(1,-1,1);
            transform.localPosition = new Vector3(83f, 59f, 183f);
        }
	}
}
