/*
 * Drives a rocket that waits idle after spawning, falls once ignited and explodes on reaching the
 * ground or touching an enemy. Ignite registers update and tweens the fall speed. update moves
 * through the base class, clamps at the ground and scans collisions each frame. Explode runs once
 * per spawn, checks whether the main character is inside the blast and pools the rocket.
 * ParticleUpdate and HitCollider hold a separate bouncing motion against UnityParticleExplosion
 * colliders.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class MorbucksRocket : BasicSimpleEntity {

    public float vR;

    private bool landed;

    private float explosionRadius = 300f;

    /// <summary>
    /// Reused each frame to avoid allocating; its name matches the static FakeCollider list but it
    /// is a separate list.
    /// </summary>
    private List<FakeCollider> allCols = new List<FakeCollider>();
    
    /// <summary>
    /// Time since ignition, scaled by the timeline and reset on spawn.
    /// </summary>
    private float t;
    private bool exploded;

    private UnityEngine.ParticleSystem.EmissionModule parts;

    protected override void Awake()
    {
        base.Awake();
        parts = GetComponentInChildren<ParticleSystem>().emission;
    }

    public override void OnInstantiate()
    {
        base.OnInstantiate(); 

        // Clears the update set by the base so the rocket stays still until Ignite.
        pup.SetUpdate(null, "mainUpdate");
        vX = 0f;
        vY = 0f;
        t = 0f;
        // A pogo of 2 gives 250 + 100 = 350.
        explosionRadius = 250 + (int)(SaveObject.Get<Progress>().pogo) * 50; 
        exploded = false;
        parts.enabled = false;

    }



    public override void update()
    {
        base.update();
        if (transform.position.y <= -570)
        {
            Vector3 groundPos = transform.position;
            groundPos.y = -570;
            transform.position = groundPos;
            // Explode pools the rocket, yet the rest of this method still runs; the exploded flag
            // stops a second explosion.
            Explode(); 
        }
        // Cleared because GetCollisionListNoAlloc only appends.
        allCols.Clear(); 
        col.GetCollisionListNoAlloc(ref allCols);
        int i = allCols.Count;
        while (i-- > 0)
        {

            if (allCols[i].GetComponent<Base>() is BasicEnemy)
            {
                MissionMaster2.Call("puncheusPilotHit");
                Explode();
                break;
            }

        }
        t += Time.smoothDeltaTime * time.timeScale;
    }

    public void Explode()
    {
        if (exploded)
        {
            return;
        }
        exploded = true;
        MissionMaster2.Call("startExplosionMorbucks");

        // Equals explosionRadius divided by 300, so the effect scales with the radius: a pogo of 0
        // gives about 0.83 and a pogo of 2 about 1.17.
        float sizeRatio = 0.833333f + 0.16666f * (int)SaveObject.Get<Progress>().pogo;

        if (VerifyIfMainCharIsInMyExplosion())
        {
            MainChar.instance.ExplodedMorbucks();
            MissionMaster2.Call("puncheusPilotSuccess");
            AudioController.Play("BB3_SFX_Bomb_Squash"); 


            Explosion explosion = Puppet.instantiate("MainCharEffects/ExplosionMorbucks", col.position).GetComponent<Explosion>();
            explosion.init2(1f);
            explosion.SetScale(sizeRatio); 

            UI.GetPage("WhiteFlash2", true).Show(false, true);
        }
        else
        {
            MainChar.instance.ExplodedMorbucksNope();
            AudioController.Play("BB3_SFX_Bomb_Squash");

            Explosion explosion = Puppet.instantiate("MainCharEffects/ExplosionMorbucks", col.position).GetComponent<Explosion>();
            explosion.init2(1f);
            explosion.SetScale(sizeRatio);
        }
        MissionMaster2.Call("endExplosionMorbucks");
        pup.Pool();
    }

    private bool VerifyIfMainCharIsInMyExplosion()
    {
        // The range is 1.2 times explosionRadius, 420 at a pogo of 2. An explosion within 0.05 s
        // of ignition counts as a hit wherever the character is.
        return ((Vector2)MainChar.instance.transform.position - col.position).magnitude < explosionRadius * 1.2f || t < 0.05f;
    }

    public void Ignite()
    {
        parts.enabled = true;
        transform.parent = null;
        pup.SetUpdate(update, "mainUpdate");
        vY = -10f;
        // Starts falling at -10 and eases to -50 over 0.15 s.
        pup.Tween("accelDown", DOTween.To(() => vY, x => vY = x, -50f, 0.15f).SetEase(Ease.InSine));
    }

    public void Dud()
    {
        GameHelper.instance.spawnParticles(trans, "enemies/02_particles/MorbucksRocketPart", 0, 0, 0, 12, false, 0);
        pup.Pool();
    }

    void ParticleUpdate()
    {
        trans.Translate(vX * pup.time.timeScale * Time.smoothDeltaTime / 0.016666f, vY * pup.time.timeScale * Time.smoothDeltaTime / 0.016666f, 0, null); 
        trans.Rotate(0, 0, vR * pup.time.timeScale);

        int i = UnityParticleExplosion.allColliders.Count;
        while (i-- > 0)
        {
            Transform colT = UnityParticleExplosion.allColliders[i];
            if (colT.position.x > -1000)
            {
                // Direction from the collider to the rocket's point shifted one radius against the
                // collider's up; a negative dot with up means that point is below the surface.
                Vector2 upDir = ((Vector2)(trans.position - colT.up * col.radius - colT.position)).normalized;
                Vector2 globalUp = new Vector2(colT.up.x, colT.up.y).normalized;

                if (Vector2.Dot(upDir, globalUp) < -0)
                {
                    HitCollider(globalUp, colT.position);
                }
            }
        }
        // Applies gravity, then a horizontal drag of 1% per frame scaled by time.
        vY -= MainChar.instance.calcGravityForParticules();

        vX -= vX * 0.01f * pup.time.timeScale;

        if (x < -1000)
        {
            pup.Pool();
        }
    }

    protected virtual void HitCollider(Vector2 up, Vector3 col)
    {
        Vector2 newV = new Vector2(vX, vY);
        // Reflects about the surface normal and keeps 75% of the speed.
        newV = Vector2.Reflect(newV, up) * 0.75f;


        // The parameter col shadows the inherited field, which is why this.col is used. On a flat
        // floor (up 0,1), x is kept and y is set one radius above the collider.
        transform.position = new Vector3(Mathf.Lerp(col.x + up.x * this.col.radius, transform.position.x, Mathf.Abs(up.y)), Mathf.Lerp(col.y + up.y * this.col.radius, transform.position.y, Mathf.Abs(up.x)), transform.position.z);
        // Only rightward motion takes the reflected velocity, with a new spin of 11 to 17;
        // otherwise vX loses 5% and the spin halves.
        if (vX > 0)
        {
            vR = Random.Range(11f, 17f);
            vX = newV.x;
            vY = newV.y;
            vX -= 3;
            vX *= 0.96f;
        }
        else
        {
            vX *= 0.95f;
            vR *= 0.5f;
        }


    }

    

}
