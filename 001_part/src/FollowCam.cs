using UnityEngine;

    public class FollowCam : MonoBehaviour {

        Transform toFol;

        void Start() {
            toFol = GameHelper.instance.camera.transform;
        }

        /// <summary>
        /// LateUpdate runs after the camera has moved this frame, and z is kept so depth order
        /// stays unchanged.
        /// </summary>
        void LateUpdate() {
            Vector3 tempV3 = transform.position;
            tempV3.x = toFol.position.x;
            tempV3.y = toFol.position.y;
            transform.position = tempV3;
        }
    }
