/*
 * Sets a launch velocity before the base explosion runs, then drifts the object each update. A
 * feather gets fixed explosion forces and a speed behind generalSpeed. Any other object takes part
 * of explosionXForce into its own speed and zeroes the base forces. onDoor removes horizontal
 * motion, and OnPool clears that flag for reuse.
 */
using UnityEngine;

public class FeatherParticleExplosion : NormalParticleExplosion {
	Transform par;
	Transform trans;
	protected float vX;
	float vY;

	public float initPush;
	public float sustain;
	protected bool isFeather;
	
	protected override void explode2 (){
		trans = base.transform;
		par = trans.parent;
        if (isFeather){
            vY = 0f;
            explosionYForce = -30f;
            explosionStrengthMin = 70f;
            explosionStrengthMax = 400f;
            explosionXForce = 0f;
            vX = GameHelper.instance.generalSpeed-20.5f+initPush;
        }else{
		    vX = GameHelper.instance.generalSpeed+1.5f+explosionXForce*0.15f + initPush;
		    vY = 15f;
		    explosionXForce = 0;
		    explosionYForce = 0;
        }
        if (onDoor){
            vX = 0f;
        }
		
		// Runs after the forces are assigned, so the base call sees these values.
		base.explode2 ();
	}

	public override void update ()
	{
        base.update();
        if (!onDoor){
    		// sustain softens the decay: at 0 the speed is multiplied by 0.992 and loses 0.04, and
    		// at 8 it is multiplied by 1.0 and loses nothing.
    		vX *= 0.992f + sustain*0.001f;
    		vX -= 0.04f - sustain*0.005f;
        }
		vY *= 0.9f;
		// Only vX is scaled to a 60 fps frame through smoothDeltaTime; vY moves per call.
		trans.Translate(vX*Time.smoothDeltaTime/0.016666f*pup.time.timeScale , vY, 0, par);
	}

    void OnPool(){
        onDoor = false;
    }
}
