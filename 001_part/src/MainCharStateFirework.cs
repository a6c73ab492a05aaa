/*
 * Drives a firework ascent. vF is an upward thrust added to vY each step and reduced by 0.3 until
 * zero, after which vY decays by 10% per step until the special quits. The starting thrust and the
 * door-mode launch grow with the saved balloon level. OnFinish explodes into vertical and
 * horizontal boosts, or gives only the horizontal push when a stomping click interrupted the
 * flight.
 */
using UnityEngine;


public class MainCharStateFirework : MainCharState
{
    float vF;
    GameObject smoke;

    bool interrupt;
    float normalizeFireworkLevel;
    AudioObject aud;

    public override void OnStart()
    {
        MissionMaster2.Call("inFlare");
        myChar.StopStomping();
        StopControlFor(3);
        aud = AudioController.Play("BB3_SFX_Firework_Ascension");
        base.OnStart();
        // The saved level divided by 7, so level 7 gives 1.
        normalizeFireworkLevel = (int)SaveObject.Get<Progress>().balloon / 7f;
        myChar.vY = Mathf.Max(myChar.vY, 35);
        // vY is at least 35 and then quartered, so it is at least 8.75.
        myChar.vY *= 0.25f;
        // Thrust runs from 7.3 at level 0 to 9.7 at level 7. At 7.3 it drops below zero after 25
        // steps.
        vF = 7.3f + 2.4f * normalizeFireworkLevel;
        smoke = Puppet.instantiate("MainCharEffects/BoucaneFirework");
        smoke.transform.parent = myChar.transform.Find("AnchorFireworkBoucane").transform;
        smoke.transform.localPosition = Vector3.zero;
        interrupt = false;
        myChar.transform.rotation = new Quaternion();
        AudioController.Play("BB3_SFX_Firework_Ascension");
        myChar.playAnim("firework", true);
        // Stomping is stopped again and the animation replayed over the next two delays. OnFinish
        // cancels both by name.
        pup.WaitToDo(() =>
        {
            myChar.StopStomping();
            pup.WaitToDo(() =>
            {
                myChar.playAnim("firework", true);
            }, 1, "bruteForcing");
        }, 1, "bruteForcing");
    }

    public override void OnClick()
    {
        base.OnClick();
        // A click that leaves the character stomping aborts the flight.
        if (myChar.stomping)
        {
            MissionMaster2.Call("stompOffTeddyFlare");
            interrupt = true;
            myChar.QuitSpecial();
        }
    }

    public override void OnFinish()
    {
        if (interrupt)
        {
            Puppet.instantiate("enemies/02_particles/fireworkAlone", myChar.transform.position + new Vector3(0, 0, -20));
            receiveHorizontalBoost(GummyStats.fireworkHorizontal, 0.5f, true);
            // The smoke object is pooled after 50 in both branches, and its particles are stopped
            // below.
            pup.WaitToDo(smoke.GetComponent<Puppet>().Pool, 50);
        }
        else
        {
            Puppet.instantiate("MainCharEffects/ExplosionFirework", myChar.transform.position).GetComponent<Explosion>().init2();
            GameHelper.instance.spawnParticles(myChar, "enemies/02_particles/FireworkPart", 4, 60, -5, 25, true);
            receiveVerticalBoost(GummyStats.fireworkVertical, Random.Range(13, 15), false, true);
            receiveHorizontalBoost(GummyStats.fireworkHorizontal, 0.5f, true);
            GameHelper.instance.shaker.Shock(0.2f, new Vector2(30, 30), 20, 90);
            pup.WaitToDo(smoke.GetComponent<Puppet>().Pool, 50);
            AudioController.Play("BB3_SFX_Firework_Explosion");
        }
        if (aud != null)
        {
            aud.Stop();
        }

        pup.CancelWaitToDo("bruteForcing");
        pup.CancelWaitToDo("finishFirework");
        smoke.GetComponent<ParticlePuppet>().Stop(smoke.GetComponent<ParticleSystem>());
    }

    void Finish()
    {
        myChar.QuitSpecial();   
    }

    /// <summary>
    /// Landings are ignored during the ascent.
    /// </summary>
    public override void OnLandOnGummy(BasicEnemy enem)
    {
    }

    public override void OnLand()
    {
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        myChar.playAnim("firework", true);
        myChar.vY += vF;
        vF -= 0.3f;
        if (vF < 0)
        {
            vF = 0;
            myChar.vY *= 0.9f;
            if (myChar.vY <= 0.1f)
                Finish();
        }

        // Reaching door mode ends the flight with a level-scaled launch: vY 20 at level 0 and 35
        // at level 7.
        if (myChar.inDoorMode)
        {
            myChar.vY = 20f + 15f * normalizeFireworkLevel;
            receiveVerticalBoost(GummyStats.fireworkVertical + GummyStats.fireworkVertical * 1.25f * normalizeFireworkLevel, Random.Range(13, 15), false, true);
            receiveHorizontalBoost(GummyStats.fireworkHorizontal, 0.5f, true);
            Finish();
        }
    }

    public override void OnDoor()
    {
        base.OnDoor();
    }
}
