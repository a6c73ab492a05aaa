/*
 * Runs the same feather motion as FeatherParticle: a random-walk turn, velocity bent toward the up
 * axis, a downward pull and a translation in the parent's space. It adds a visual child that
 * counter-rotates against the body's world z angle, so the drawn feather stays at a steady angle
 * while the body's turning still steers the velocity. Awake caches that child. update scales turn
 * smoothing and movement by pup.time.timeScale, and updateNoTime does not.
 */
using UnityEngine;

public class FeatherParticleStableRot : BaseParticle {

	
	float thrustFriction = 0.99f;
	float otherFriction = 0.96f;
    float lastRotate;
    float rotateTarget;
    

    /// <summary>
    /// Child 0 of this object, so the prefab needs at least one child or Awake throws.
    /// </summary>
    Transform vis;

    public override void Awake(){
        base.Awake();
        vis = transform.GetChild(0);
    }

    public override void begin(){
        base.begin();
    }
	
    public override void update(){
        Vector2 vV = new Vector2(vX, vY);
        float vMag = vV.magnitude;
        // Negative when moving against the facing axis. The sign is folded into isDown so that dot
        // stays in 0..1 for the Lerps below.
        float dot = Vector2.Dot(vV.normalized, trans.up);
        bool isDown = (dot < 0);
        if (isDown){
            dot = -dot;
        }
        float noRotateTarget = trans.rotation.eulerAngles.z;

        float newRotateTarget = Vector3.Angle(new Vector3(0f, 1f), isDown ? -trans.up : trans.up);

        // Keeps the two angles within 180 degrees so the blend takes the short way around. For
        // example, 5 against 355 becomes 5 against -5.
        if (noRotateTarget - newRotateTarget > 180f){
            newRotateTarget = newRotateTarget + 360f;
        }else if (noRotateTarget - newRotateTarget < -180f){
            newRotateTarget = newRotateTarget - 360f;
        }

        // For example, a speed of 50 gives 0.1, which raises the damping factors to 0.85 and
        // 0.925.
        float toMag = 0.002f*vMag;


        float tempMult = Mathf.Lerp(noRotateTarget, newRotateTarget, dot*toMag);

        // Combines random feedback on the gap to the aligned angle with noise whose range grows
        // with speed.
        rotateTarget  += (tempMult- trans.rotation.eulerAngles.z)* (Random.Range(-1f, 1f+toMag)) + Random.Range(-1f-toMag, 1f+toMag);
        rotateTarget = Mathf.Clamp(rotateTarget, -15f, 15f);
        if (Mathf.Abs(rotateTarget) > 10){
            rotateTarget *= Mathf.Min(0.8f + toMag*0.5f,1);
        }else{
            rotateTarget *= Mathf.Min(0.85f + toMag*0.75f,1);
        }

		float rT = Mathf.Lerp(lastRotate, rotateTarget, 0.2f-toMag*0.01f*pup.time.timeScale);
		trans.Rotate(new Vector3(0f,0f,rT*3.5f));

        // Friction ranges from 0.99 for sideways motion to 0.96 for motion along the axis.
        vV *= Mathf.Lerp(thrustFriction, otherFriction, dot);
        // Realigns part of the velocity with the facing axis, keeping the speed and the sign given
        // by isDown.
        vV = Vector2.Lerp(vV,trans.up*vMag*(isDown?-1:1), dot*0.5f);

        lastRotate = rT;

        vX = vV.x;
        vY = vV.y;
        vY -= fY*3f;

        // Written after the body's rotation for this tick, so the child cancels the latest angle
        // before drawing.
        vis.localRotation = Quaternion.Euler(0f,0f,-transform.rotation.eulerAngles.z);

        trans.Translate(vX*pup.time.timeScale*0.5f, vY*pup.time.timeScale*0.6f, 0, par);
	}

    public override void updateNoTime(){
        Vector2 vV = new Vector2(vX, vY);
        float vMag = vV.magnitude;
        float dot = Vector2.Dot(vV.normalized, trans.up);
        bool isDown = (dot < 0);
        if (isDown){
            dot = -dot;
        }
        float noRotateTarget = trans.rotation.eulerAngles.z;

        float newRotateTarget = Vector3.Angle(new Vector3(0f, 1f), isDown ? -trans.up : trans.up);

        if (noRotateTarget - newRotateTarget > 180f){
            newRotateTarget = newRotateTarget + 360f;
        }else if (noRotateTarget - newRotateTarget < -180f){
            newRotateTarget = newRotateTarget - 360f;
        }

        float toMag = 0.002f*vMag;


        float tempMult = Mathf.Lerp(noRotateTarget, newRotateTarget, dot*toMag);

        rotateTarget  += (tempMult- trans.rotation.eulerAngles.z)* (Random.Range(-1f, 1f+toMag)) + Random.Range(-1f-toMag, 1f+toMag);
        rotateTarget = Mathf.Clamp(rotateTarget, -15f, 15f);
        if (Mathf.Abs(rotateTarget) > 10){
            rotateTarget *= Mathf.Min(0.8f + toMag*0.5f,1);
        }else{
            rotateTarget *= Mathf.Min(0.85f + toMag*0.75f,1);
        }

		float rT = Mathf.Lerp(lastRotate, rotateTarget, 0.2f-toMag*0.01f);
		trans.Rotate(new Vector3(0f,0f,rT*3.5f));

        vV *= Mathf.Lerp(thrustFriction, otherFriction, dot);
        vV = Vector2.Lerp(vV,trans.up*vMag*(isDown?-1:1), dot*0.5f);

        lastRotate = rT;

        vX = vV.x;
        vY = vV.y;
        vY -= fY*3f;

        vis.localRotation = Quaternion.Euler(0f,0f,-transform.rotation.eulerAngles.z);

        trans.Translate(vX*0.5f, vY*0.6f, 0, par);
	}

	
    public override bool isOut{
        get{
            Vector3 position = trans.position;
            // Out once past x -800 or y -600 in world space.
            return (position.x < -800f || position.y < -600f);
        }
    }
}
