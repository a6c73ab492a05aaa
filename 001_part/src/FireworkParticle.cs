/*
 * A firework rocket. On spawn it detaches to the scene root, tilts, registers update with pup, and
 * schedules an explosion 80 ticks later in the fixed phase. It can explode early only after a
 * 10-tick arming delay. update thrusts along the up axis with random spin and damping, and
 * explodes near the main character once armed unless the character is in the honey-pot state. A
 * hit on a collider also explodes it.
 */
using UnityEngine;

public class FireworkParticle : PhysicalParticle {

	
    

    float rotateV;
    Renderer rend;
    ParticleSystem pSys;
    bool canExplode;
    public override void Awake(){
        base.Awake();
        trans = transform;
        pSys = GetComponentInChildren<ParticleSystem>();
        rend = GetComponent<Renderer>();
        par = transform.parent;
        pup = GetComponent<Puppet>();
    }

    void OnInstantiate(){
        AudioController.Play("BB3_SFX_Firework_Ascension");
        
		enabled = true;
		transform.parent = null;
		par = transform.parent;

        // Cleared on each spawn, so the proximity trigger waits for the 10-tick timer.
        canExplode = false;
        transform.rotation = Quaternion.Euler(0f,0f,Random.Range(0,-30));

        pup.SetUpdate(update, "update", UpdatePhase.Update, 0);
        pup.WaitToDo(explode, 80, "explode", UpdatePhase.Fixed, 0);
        pup.WaitToDo(()=>{canExplode=true;}, 10);
        vR = -0.25f;
        rotateV= Random.Range(-1f,4f);
        vX += trans.up.x*12f;
        vY += trans.up.y*12f;
        rend.enabled = true;
        pSys.Play();
    }

    void explode(){
        explode(false);
    }

    void explode(bool isDoor){
        // The hidden renderer marks a spent rocket, so later triggers from the timer, proximity or
        // a collision do nothing.
        if (!rend.enabled) return;
        MainChar mC = MainChar.instance;
        // Within the character's collider radius plus 200, the character gets a vertical boost.
        if ((transform.position - mC.transform.position).magnitude < mC.col.radius+200f){
            mC.receiveVerticalBoost(GummyStats.fireworkVertical*2f, Random.Range(19.5f, 22.5f),false,true,0);
        }
        rend.enabled = false;
        // Returns the object to the pool 35 ticks later, leaving time for the effects to finish.
        pup.WaitToDo(pup.Pool, 35);
        pSys.Stop();
        pup.SetUpdate(null, "update", UpdatePhase.Update, 0);
        pup.CancelWaitToDo("explode");
        Explosion explosion = Puppet.instantiate("MainCharEffects/ExplosionFirework", transform.position).GetComponent<Explosion>();
        AudioObject sound = AudioController.Play("BB3_SFX_Firework_Explosion");
        if (sound){
            // Full volume up to 1600 units away and silent beyond 2400. At 2000 units the volume
            // is 0.5.
            sound.volume = Mathf.Clamp01(3-(transform.position - mC.transform.position).magnitude/800f);
        }
        explosion.onDoor = isDoor;
        explosion.init2(1f);
        NormalParticleExplosion pieces = Puppet.instantiate("enemies/02_particles/FireworkPart").GetComponent<NormalParticleExplosion>();
        pieces.explosionXForce = MainChar.instance.generalSpeed*0.98f;
        pieces.explosionYForce = 0f;
        // The fragments take 98% of the character's speed, so they keep pace with the scrolling.
        pieces.explode(transform.position+new Vector3(4f,60,0));
    }

    public override void update()
    {
        
        base.update();
        vX += trans.up.x*4f;
        vY += trans.up.y*4f;
        vR += rotateV;
        if (Random.value > 0.7f){
            rotateV = Random.Range(-3f,3f);
            vR *= 0.8f;
        }
        
        vX *= 0.95f;
        vY *= 0.95f;
        vR *= 0.95f;

        Vector2 fromTarget = (trans.position - MainChar.instance.transform.position).normalized;
        // When the nose points away from the character the spin grows by up to 25%, and when it
        // points toward the character the spin shrinks. The effect scales with timeScale.
        vR *= Mathf.Lerp(1f, 1f+Vector2.Dot(fromTarget, trans.up)*0.25f, pup.time.timeScale);

        trans.Translate(-vX*0.2f, -vY*0.2f, 0, par);
        if (!(MainChar.instance.currentState is MainCharStateHoneyPot)){
            // Compares squared distances to skip a square root: the radius squared plus 10000.
            if ((trans.position - MainChar.instance.transform.position).sqrMagnitude < MainChar.instance.myColl.radius*MainChar.instance.myColl.radius+10000 && canExplode){
                explode();
            }
        }
    }

    protected override void HitCollider (Vector2 up, Vector3 col)
    {
        // A mostly horizontal contact normal counts as a door hit.
        explode(Mathf.Abs(up.x) > 0.5f);
    }
}
