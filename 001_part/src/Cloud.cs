/*
 * Returns this cloud to its pool once it passes world x -1000.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
	Pooled pool;

	Transform myTrans;

	void Awake()
	{
		pool = GetComponent<Pooled>();
		myTrans = transform;
	}

	void Update()
	{
		if(myTrans.position.x < -1000) pool.Pool();
	}
}
