/*
 * Moves a spinning cash bag along an arc on top of the base movement, and pools it with a
 * "PricklyNotCaught" call once x drops below -600.
 */
using UnityEngine;

public class PricklyCash : BasicSimpleEntity {

    private float vR;

    public override void update()
    {
        base.update();

        // Gravity of 0.15 per frame, with 5% damping while falling, caps the fall near -2.85 per
        // frame.
        vY -= 0.15f;
        if (vY < 0)
        {
            vY *= 0.95f;
        }

        transform.Rotate(new Vector3(0, 0, vR));

        if (x < -600) {

            MissionMaster2.Call("PricklyNotCaught");

            pup.Pool(); 
        }

    }

    public override void OnInstantiate()
    {
        base.OnInstantiate();
        vX = -20f;
        vY = 8f;
        // Integer arguments pick the integer overload, so the spin is a whole number.
        vR = Random.Range(-1, -3);
        // The identity that other entities read when they touch this one.
        colIdentity = "cashbag"; 

    }

    public void dieForNothing()
    {
        Puppet.instantiate("MainCharEffects/ExplosionSmall", transform.position + new Vector3(0,0,-30)).GetComponent<Explosion>().init2(1f);

       GetDestroyed();
    }

    public void GetDestroyed()
    {
        pup.Pool();

    }

  

}
