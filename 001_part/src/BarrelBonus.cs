/*
 * A pooled object that drifts left at the level speed, falls, bounces and spins on a floor at y =
 * -570, and returns itself to the pool once x reaches -1000. OnInstantiate resets its flags,
 * listens for three messages and schedules two callbacks. update moves it, bounces it and checks
 * collisions. update2 runs in the late phase and applies gravity and horizontal easing.
 * "LaunchFromBarrel" zeroes vertical speed until "UnfreezeBarrelY", and "UnBarrel" switches to the
 * stronger landed gravity.
 */
using UnityEngine;
using DG.Tweening;
public class BarrelBonus : BasicSimpleEntity
{
	public float vR;
	bool launched;
    public bool launched2;
    public bool lastBarrel;
    bool landed;

    GameObject flameGO;

    protected override void Awake()
    {
        base.Awake();

        flameGO = transform.Find("flame").gameObject;
        flameGO.SetActive(false);
    }

    public override void update(){
		base.update ();

        x -= GameHelper.instance.generalSpeed * GameHelper.timeTimeScale;

        // The bounce runs only while moving down below the floor. Horizontal speed is damped,
        // pushed left and floored at -10, so 20 becomes 18 - 25 = -7. Spin is reversed with a
        // random factor and clamped to ±300.
        if (y < -570 && vY < 0){
			y = -570;
			vX *= 0.9f;
			vX -= 25;
			if (vX < -10)
				vX = -10;

			vR *= Random.Range(-0.5f, -1.5f);

			if (vR > 300)
				vR = 300;
			else if (vR < -300)
				vR = -300;

			vY += Random.Range (-5, 25);

            // The first impact keeps 70% of the rebound speed and later impacts keep 80%.
            if (!landed)
                vY = Mathf.Abs(vY) * 0.7f;
            else
                vY = Mathf.Abs(vY) * 0.8f;

            landed = true;
		}

		if(x <= -1000){
			GetDestroyed ();
		}

		myTrans.Rotate (new Vector3 (0, 0, vR));

        col.CheckCollisions();
    }

    void update2(){
        // Before landing, gravity is 0.4 per call and falling speed is also damped by 2%; after
        // landing it is a flat 1.
        if (!landed){
            vY -= 0.4f;

            if (vY < 0)
                vY *= 0.98f;
        }else
            vY--;

        if (launched)
            vY = 0;

        // While airborne and not launched, vX closes 1/25 of the gap to the main character's speed
        // each call: vX 0 toward speed 25 gives 1.
        if (!launched && !landed)
        {
            vX = (vX * 24 + MainChar.instance.generalSpeed)/25;
        }
    }

    public void GetDestroyed(){
        pup.Pool ();
    }

    override public void OnInstantiate(){
        flameGO.SetActive(false);

        pup.Listen ("UnfreezeBarrelY", onUnfreezeBarrelY);
        pup.Listen ("LaunchFromBarrel", onLaunch);
        pup.Listen ("UnBarrel", onUnBarrel);

        launched2 = false;
        landed = false;
        lastBarrel = false;

        launched = false;
        col.enabled = false;
        // Collisions stay off until pup.WaitToDo turns them back on after a delay of 15.
        pup.WaitToDo(() => col.enabled = true, 15);

        base.OnInstantiate ();

        // Clears the default "mainUpdate" slot so only the two barrel callbacks drive the object.
        pup.SetUpdate(null,"mainUpdate");
        pup.SetUpdate(update, "mainUpdateBARREL", UpdatePhase.Update, 2);
        pup.SetUpdate(update2, "mainUpdateBARREL2", UpdatePhase.Late, 2);
    }

    void onUnBarrel(){
        landed = true;
    }

    void onLaunch(){
        launched = true;
    }

    void onUnfreezeBarrelY(){
        launched = false;
    }

    void OnFinishState(){
        GetDestroyed ();
    }

    void OnPool(){
        GetComponent<Renderer> ().enabled = true;
    }

    public void dieForNothing(){
        GameHelper.instance.spawnParticles (this,"enemies/02_particles/BarrelSinglePart");
        Puppet.instantiate ("MainCharEffects/ExplosionBig", transform.position + new Vector3(0, 0, -30)).GetComponent<Explosion> ().init2 ();
        GetDestroyed();
    }

    protected override void Attack(Base colliding, string colIdentity)
    {
        // Any BasicEnemy it touches is killed through dieForNothing before the base attack
        // handling runs.
        if (colliding is BasicEnemy)
        {
            ((BasicEnemy)colliding).dieForNothing();
        }

        base.Attack(colliding, colIdentity);
    }

    internal void SetLastBarrel()
    {
        lastBarrel = true;
        flameGO.SetActive(true);
    }

    internal void HideMe()
    {
        GetComponent<Renderer>().enabled = false;
        GetComponent<FakeCollider>().enabled = false;
        flameGO.SetActive(false);
    }
}
