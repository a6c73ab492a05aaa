using UnityEngine;
using Chronos;

/// <summary>
/// What every object of the run holds: its transform, puppet, timeline, sprite, animator and fake
/// collider, found on first use, its place as x, y and z, and the identity its collider reports
/// when something touches it.
/// </summary>
public class Base : MonoBehaviour
{
	/// <summary>
	/// What a touch on this object is ("opponent", "cashbag", "barrel"...); set by the prefab or
	/// the object itself.
	/// </summary>
	public string colIdentity = "";

	/// <summary>Rotation speed, degrees a frame.</summary>
	public float vR;

	/// <summary>The last animation played.</summary>
	public string currentAnim;

	Transform _trans;
	Puppet _pup;
	Timeline _time;
	tk2dSprite _spr;
	tk2dSpriteAnimator _anim;
	FakeCollider _col;

	public Transform trans
	{
		get { return _trans ? _trans : (_trans = transform); }
		set { _trans = value; }
	}

	public Puppet pup
	{
		get { return _pup ? _pup : (_pup = GetComponent<Puppet>()); }
		set { _pup = value; }
	}

	public Timeline time
	{
		get { return _time ? _time : (_time = GetComponent<Timeline>()); }
		set { _time = value; }
	}

	public tk2dSprite spr
	{
		get { return _spr ? _spr : (_spr = inChildren<tk2dSprite>()); }
		set { _spr = value; }
	}

	public tk2dSpriteAnimator anim
	{
		get { return _anim ? _anim : (_anim = inChildren<tk2dSpriteAnimator>()); }
		set { _anim = value; }
	}

	public FakeCollider col
	{
		get { return _col ? _col : (_col = inChildren<FakeCollider>()); }
		set { _col = value; }
	}

	/// <summary>The child's component, or on a placeholder the one it is given.</summary>
	T inChildren<T>() where T : Component
	{
		T found = GetComponentInChildren<T>();
		return found ? found : GetComponent<T>();
	}

	public float x
	{
		get { return trans.position.x; }
		set { Vector3 p = trans.position; p.x = value; trans.position = p; }
	}

	public float y
	{
		get { return trans.position.y; }
		set { Vector3 p = trans.position; p.y = value; trans.position = p; }
	}

	public float z
	{
		get { return trans.position.z; }
		set { Vector3 p = trans.position; p.z = value; trans.position = p; }
	}

	/// <summary>
	/// Plays the animation on the animator; an animation already playing is not restarted unless
	/// playAnyway. Tells whether it was played.
	/// </summary>
	public virtual bool playAnim(string animation, bool playAnyway = false)
	{
		if (animation == currentAnim && !playAnyway)
		{
			return false;
		}
		currentAnim = animation;
		if (anim)
		{
			anim.Play(animation);
		}
		return true;
	}
}
