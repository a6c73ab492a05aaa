/*
 * Drives a totem that tracks a target transform each update and rocks between -10 and 10 degrees
 * with random jitter. Gems report to AddProgress, and the third report finishes the main
 * character's current state, which it casts to MainCharStateManboy. That report also flashes the
 * totem and broadcasts "beginFlash" to the socketed gems. OnFinishSucceed then broadcasts
 * "finishFlash" and spawns sparkles. OnCollection relies on allSprites, which OnSucceed fills in.
 */
using UnityEngine;
using DG.Tweening;
public class ManboyTotemProgress : BasicSimpleEntity
{
	public Transform toFollow;
	Vector3 offset = new Vector3(0,0,-0.01f);
	int successes;
	bool busy = false;
	
	BlackToWhiteShaderManager sh;
	tk2dSprite[] allSprites;
	protected override void Awake()
	{
		base.Awake();
		sh = GetComponent<BlackToWhiteShaderManager>();
		
	}



	public override void OnInstantiate()
	{
		base.OnInstantiate();
		successes = 0;

		
		
		trans.rotation = Quaternion.Euler(0,0,-10);

		pup.Tween("wiggle",(trans.DORotate(new Vector3(0,0,10),.66f,RotateMode.Fast).SetLoops(-1,LoopType.Yoyo).OnUpdate(noiseInRotation).SetEase(Ease.InOutSine)));
		sh.BlackShader();
		spr.color = new Color(1,1,1,1);
		pup.WaitToDo(() => 
		{
			ColorWhite();
		},1,null,UpdatePhase.Update,0);
		pup.Tween("flash",spr.DOColor(new Color(1f,1f,1f,1f),.3f).SetEase(Ease.OutQuad));
	}

void ColorWhite()
	{
		spr.color = new Color(1f,1f,1f,1f);

pup.Tween("flash",spr.DOColor(new Color(1f,1f,1f,1f),.3f).SetEase(Ease.OutQuad));
	}

	/// <summary>
	/// Runs on every wiggle tween update, adding up to 0.3 degrees of random jitter to the z
	/// rotation.
	/// </summary>
	void noiseInRotation()
	{
		var r = trans.rotation.eulerAngles;
		r.z += UnityEngine.Random.Range(-.3f,.3f);
		trans.rotation = Quaternion.Euler(r);
	}

	public void Follow(Transform t)
	{
		toFollow = t;
	}


	/// <summary>
	/// This needs toFollow to be set, either through Follow or on the component, before the first
	/// update.
	/// </summary>
	public override void update()
	{
		trans.position = toFollow.position + offset;
	}

	public void AddProgress(int id)
	{
		// The id is not used, and only the count matters. The third call and any later one, until
		// OnInstantiate resets the count, reach the success branch.
		if(++successes >= 3)
		{
			//MAXIMUM REWARD INCOMING!

			((MainCharStateManboy)MainChar.instance.currentState).OnSucceed();

			OnSucceed();
		}
	}

	void OnSucceed()
	{
        Debug.Log("ONSUCCEED");
		sh.WhiteShader();
		spr.color = new Color(0,0,0,1);
		pup.Tween("flash",spr.DOColor(new Color(1,1,1,1),.85f).SetEase(Ease.OutQuad));
		GameMaster.caller.Call("beginFlash");
		allSprites = GetComponentsInChildren<tk2dSprite>();
		
	}

	public void OnFinishSucceed()
	{
		GameMaster.caller.Call("finishFlash");
		Puppet.instantiate("enemies/ManboyTotemSparkle",this.trans.position+new Vector3(0,0,-100));
		Puppet.instantiate("enemies/ManboyTotemSparkle",this.trans.position+new Vector3(0,0,-100));
		trans.localScale = new Vector3(2f,2f,1);
		pup.Tween("flash",(trans.DOScale(new Vector3(1,1,1),.2f).SetEase(Ease.OutBack)),spr.DOColor(new Color(0,0,0,1),.2f).SetEase(Ease.InQuad));
	}

	public void SetProgress(int step)
	{

	}

	internal void OnCollection()
	{
		var anchorScale = toFollow.transform.localScale;
		// Both axes use the anchor's x scale plus 0.05 with a floor of 1.1. An anchor at scale 1
		// gives 1.1, and one at 1.3 gives 1.35.
		trans.localScale = new Vector3(Mathf.Max(1.1f,anchorScale.x+.05f),Mathf.Max(1.1f,anchorScale.x+.05f),1);
		pup.Tween("scale",trans.DOScale(1,.15f).SetEase(Ease.OutQuad));
		var len = allSprites.Length;
		while(len --> 0)
		{
			
		allSprites[len].color = new Color(1,1,1,1);
		// Each child sprite has its own tween key, so all of them fade from white to black
		// together.
		pup.Tween("flash "+len,allSprites[len].DOColor(new Color(0,0,0,1),.15f).SetEase(Ease.OutQuad));
		}
	}

	void BusyFalse()
	{
		
	}

	void OnPool()
	{
		// Pools every gem that is still parented under the totem and resets its tint to white.
		var gems = GetComponentsInChildren<ManboySpilledItem>();
		int len = gems.Length;
		while(len --> 0)
		{
			gems[len].GetComponent<Puppet>().Pool();
			gems[len].GetComponent<tk2dSprite>().color = new Color(1,1,1,1);
		}
		spr.color = new Color(1,1,1,1);

	}

}
