using UnityEngine;

public class StaySameYAs : MonoBehaviour {

    public Transform toFollow;

    // Update is called once per frame
    void Update()
    {
        // Copies only y from toFollow each frame; toFollow must be set.
        Vector3 newPos = transform.position;
        newPos.y = toFollow.position.y;
        transform.position = newPos;
    }
}
