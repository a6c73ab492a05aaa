/*
 * Keeps this object's x and y matched to the game camera each frame after Update, leaving its own
 * z unchanged.
 */
using UnityEngine;

    public class FollowCam : MonoBehaviour {

        Transform toFol;

        void Start() {
            toFol = GameHelper.instance.camera.transform;
        }

        void LateUpdate() {
            Vector3 position = transform.position;
            position.x = toFol.position.x;
            position.y = toFol.position.y;
            transform.position = position;
        }
    }
