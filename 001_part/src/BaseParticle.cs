using UnityEngine;

/// <summary>
/// A particle driven by its explosion (or a ParticleSelfController) rather than by the engine:
/// speeds in units a frame, gravity fY and horizontal friction frictX applied on the fixed step,
/// moves in the parent's space on the update. begin puts it back where the prefab placed it.
/// </summary>
public class BaseParticle : MonoBehaviour {

	public float vX;
	public float vY;
	public float vR;
	public float fY = 1f;
	public float frictX = 0.98f;
	public Puppet pup;

	protected Transform trans;
	protected Transform par;
	Vector3 startPos;
	Quaternion startRot;

	public virtual void Awake(){
		trans = transform;
		par = trans.parent;
		startPos = trans.localPosition;
		startRot = trans.localRotation;
	}

	/// <summary>
	/// Back to its place in the burst, at rest, before the explosion gives it its speed.
	/// </summary>
	public virtual void begin(){
		trans.localPosition = startPos;
		trans.localRotation = startRot;
		vX = 0f;
		vY = 0f;
		vR = 0f;
	}

	public virtual void update(){
		trans.Translate(vX*pup.time.timeScale, vY*pup.time.timeScale, 0, par);
		trans.Rotate(0, 0, vR*pup.time.timeScale);
	}

	public virtual void updateNoTime(){
		trans.Translate(vX, vY, 0, par);
		trans.Rotate(0, 0, vR);
	}

	public virtual void fixUpdate(){
		vX -= vX*(1-frictX)*pup.time.timeScale;
		vY -= fY*pup.time.timeScale;
	}

	public virtual void fixUpdateNoTime(){
		vX -= vX*(1-frictX);
		vY -= fY;
	}

	/// <summary>
	/// Gone past the left of the screen, where the run leaves everything behind.
	/// </summary>
	public virtual bool isOut{
		get{
			return trans.position.x < -1000f;
		}
	}
}
