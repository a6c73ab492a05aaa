/*
 * Moves a particle like a drifting feather. Each tick it compares the velocity with the
 * transform's up axis, random-walks a small turn target, and rotates the transform by a smoothed
 * step. It then bends the velocity toward the facing axis, subtracts a downward pull and
 * translates in the parent's space. rotateTarget and lastRotate carry that turn state from tick to
 * tick. update scales the smoothing and the movement by pup.time.timeScale, and updateNoTime runs
 * the same steps without it.
 */
using UnityEngine;

public class FeatherParticle : BaseParticle {
	
	/// <summary>
	/// Blended by the alignment dot: 0.99 is kept when velocity runs across the up axis (dot 0) and
	/// 0.96 when it runs along it (dot 1).
	/// </summary>
	float thrustFriction = 0.99f;
	float otherFriction = 0.96f;
    float lastRotate;
    float rotateTarget;
    

    public override void begin(){
        base.begin();
    }

    public override void update(){
        Vector2 vV = new Vector2(vX, vY);
        float vMag = vV.magnitude;
        // A zero velocity normalizes to a zero vector, so a resting feather gets dot 0. Flipping a
        // negative dot keeps it in 0..1, and isDown remembers that motion is against the facing
        // axis.
        float dot = Vector2.Dot(vV.normalized, trans.up);
        bool isDown = (dot < 0);
        if (isDown){
            dot = -dot;
        }
        float noRotateTarget = trans.rotation.eulerAngles.z;

        // Vector3.Angle is unsigned (0..180), so this target ignores which side the axis leans to.
        float newRotateTarget = Vector3.Angle(new Vector3(0f, 1f), isDown ? -trans.up : trans.up);

        // eulerAngles.z lies in 0..360, so the target is shifted by 360 to sit within 180 of it.
        // For example, a current angle of 350 and a target of 10 differ by 340, so the target
        // becomes 370 and the Lerp moves 20 degrees instead of 340.
        if (noRotateTarget - newRotateTarget > 180f){
            newRotateTarget = newRotateTarget + 360f;
        }else if (noRotateTarget - newRotateTarget < -180f){
            newRotateTarget = newRotateTarget - 360f;
        }

        // Speed factor: a speed of 100 gives 0.2. It widens the jitter, weakens the damping and
        // shortens the smoothing.
        float toMag = 0.002f*vMag;


        float tempMult = Mathf.Lerp(noRotateTarget, newRotateTarget, dot*toMag);

        rotateTarget  += (tempMult- trans.rotation.eulerAngles.z)* (Random.Range(-1f, 1f+toMag)) + Random.Range(-1f-toMag, 1f+toMag);
        // Clamped to ±15 and then shrunk harder above 10. At toMag 0.2 the factors are 0.9 and
        // 1.0, so fast feathers keep their turn longer.
        rotateTarget = Mathf.Clamp(rotateTarget, -15f, 15f);
        if (Mathf.Abs(rotateTarget) > 10){
            rotateTarget *= Mathf.Min(0.8f + toMag*0.5f,1);
        }else{
            rotateTarget *= Mathf.Min(0.85f + toMag*0.75f,1);
        }

		// Smooths toward the target. The applied rotation is rT*3.5 degrees, so the ±15 clamp
		// allows up to 52.5 degrees per tick.
		float rT = Mathf.Lerp(lastRotate, rotateTarget, 0.2f-toMag*0.01f*pup.time.timeScale);
		trans.Rotate(new Vector3(0f,0f,rT*3.5f));

        vV *= Mathf.Lerp(thrustFriction, otherFriction, dot);
        // Pulls up to half of the velocity onto the facing axis at the same speed, negated when
        // moving down, so a feather gliding edge-first keeps sliding that way.
        vV = Vector2.Lerp(vV,trans.up*vMag*(isDown?-1:1), dot*0.5f);

        lastRotate = rT;

        vX = vV.x;
        vY = vV.y;
        vY -= fY*3f;
        // Horizontal and vertical steps use different scales (0.5 and 0.6) and are given in the
        // parent's space.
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
        trans.Translate(vX*0.5f, vY*0.6f, 0, par);
	}

    public override bool isOut{
        get{
            Vector3 position = trans.position;
            // Only the left and bottom edges end the particle; leaving to the right or top does
            // not.
            return (position.x < -800f || position.y < -600f);
        }
    }
	
}
