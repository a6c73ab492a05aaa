/*
 * Spawns pooled cloud sprites under this transform according to how far the transform travels
 * toward negative x. Each frame, the leftward movement since the last frame is subtracted from a
 * countdown. When the countdown reaches zero, a cloud is created at world x 2500 and the countdown
 * resets to 1.3 times a random distance in range. On screens with a ratio below 1, every cloud x
 * is shifted by 500. Cloud set "1" also seeds five clouds between -200 and 2200 after a wait of 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudGenerator : MonoBehaviour
{
	public string myCloud;

	string myCloudPath;
	public Stack<GameObject> myCloudStack;

	public float minDistForCloud, maxDistForCloud;
	float curDistForCloud;
	public float minCloudHeight, maxCloudHeight;
	public Color color;
	int timeTillNextCloud;

	public float minScale, maxScale;

	float lPosX;

	float offset;

	void Awake()
	{
		myCloudPath = "Backgrounds/clouds/cloud";
		myCloudStack = Pooled.GetStack(myCloudPath);

		if(ScaleWithCamera.ratio < 1) offset = 500;
	}

	void Start()
	{
		if(myCloud == "1")
		{
			PuppetMaster.WaitToDo(()=>{
				CreateCloud(Random.Range(-200, 800));
				CreateCloud(Random.Range(0, 1000));
				CreateCloud(Random.Range(400, 1400));
				CreateCloud(Random.Range(800, 1800));
				CreateCloud(Random.Range(1200, 2200));
			}, 1);
		}
	}

	void Update()
	{
		float dif = lPosX - transform.position.x;
		// Only leftward movement counts, so moving right never brings the next cloud closer.
		curDistForCloud -= Mathf.Max(0, dif);
		if(curDistForCloud <= 0)
		{
			curDistForCloud = Random.Range(minDistForCloud, maxDistForCloud) * 1.3f;
			CreateCloud();
		}
		lPosX = transform.position.x;
	}

	void CreateCloud(float xPos = 2500)
	{
		xPos += offset;

		GameObject cloud = Pooled.instantiate(myCloudPath, Vector3.zero, myCloudStack);
		tk2dSprite spr = cloud.GetComponent<tk2dSprite>();
		cloud.transform.parent = transform;
		cloud.transform.position = new Vector3(xPos, 0);
		// World x is set first and local y and z afterwards, so x stays in world space while the
		// height is a random local value at depth -10.
		cloud.transform.localPosition = new Vector3(cloud.transform.localPosition.x, Random.Range(minCloudHeight, maxCloudHeight), -10);

		Color c = color;
		c.a *= Random.Range(1.1f, 1.3f);
		spr.color = c;

		int maxRandomCloudNum = 6;
		switch(myCloud)
		{
			case "1":
				maxRandomCloudNum = 5;
				break;
			case "2":
				maxRandomCloudNum = 3;
				break;
			case "3":
				maxRandomCloudNum = 4;
				break;
			case "4":
				maxRandomCloudNum = 5;
				break;
			case "5":
				maxRandomCloudNum = 5;
				break;
			case "6":
				maxRandomCloudNum = 5;
				break;
		}

		// Random.Range with integers excludes the maximum; for example, set "2" picks suffix 1 or
		// 2, giving env2_cloud11 or env2_cloud12.
		spr.SetSprite("env" + myCloud + "_cloud1" + Random.Range(1, maxRandomCloudNum));

		float scal = Random.Range(minScale, maxScale);
		// A random negative x scale flips half the clouds horizontally.
		spr.scale = new Vector2(scal * (Random.value > 0.5f ? -1 : 1), scal);
	}
}
