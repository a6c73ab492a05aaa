/*
 * Ends a run: the character is thrown upward, and on landing it slides to a halt under friction. A
 * pedestal is placed ahead, and while the save shows the bag not yet reached, a bag slides into
 * place. OnLand clears all updates and timers and installs Slide. Slide counts frames, spawns the
 * pedestal once below speed 43, and starts the end cutscene after halting at speed 4.
 */
using UnityEngine;
using DG.Tweening;

public class MainCharStateEnding : MainCharState
{
    float startingX;

    public override void OnStart()
    {
        base.OnStart();
        MainChar.instance.ResetCenterBurrito(2);

        pup.SetUpdate(null, "displayUpdate");
        // The character is launched upward at 60 or more, whatever its incoming direction.
        myChar.vY = Mathf.Abs(myChar.vY);
        myChar.vY = Mathf.Max(60, myChar.vY);

        // A boss is placed 7000 ahead only while the saved boss health is above zero.
        if (SaveObject.Get<Progress>().lastBossHealth > 0)
            Puppet.instantiate("enemies/00_opponents/lastBoss", MainChar.instance.transform.position + new Vector3(7000, 0, -1)).transform.parent = GameHelper.instance.levelContainer;

    }

    /// <summary>
    /// Clicks are ignored during the ending.
    /// </summary>
    public override void OnClick()
    {
    }

    public override void OnLand()
    {
        base.OnLand();
        // Clears every update and timer on this puppet before the slide installs its own.
        pup.CancelUpdate();
        pup.CancelWaitToDo();
        myChar.vY = 0;
        BeginSlide();
        pup.WaitToDo(() =>
        {
            // If Slide has run fewer than 5 times after a delay of 6, the slide smoke is turned
            // off.
            if (numFrames < 5)
                MainChar.instance.deactivateBoucaneFinishSlide();
        }, 6);
        // Rotation is reset now and once more after 1.
        myChar.transform.rotation = new Quaternion();
        pup.WaitToDo(() =>
        {
            myChar.transform.rotation = new Quaternion();
        }, 1);
    }

    int numFrames;
    bool spawnedAltar;
    Transform bag;


    private void BeginSlide()
    {
        myChar.ZoomTo(1.4f, 1.2f);
        numFrames = 0;
        startingX = GameHelper.instance.distance;
        MainChar.instance.playAnim("finishOnGroundSlide", true);
        MainChar.instance.activateBoucaneFinishSlide();
        pup.SetUpdate(Slide, "Slide", priority: 1);
        pup.SetUpdate(myChar.speedUpdate, "SpeedUpdate", UpdatePhase.Late, 1);
        AudioController.PauseMusic(2f);
        if (!SaveObject.Get<Progress>().reachedBag)
        {
            GameHelper.instance.portalLoop = AudioController.Play("PPG_SFX_MOJO_Mecha_In_Flames");
            if (GameHelper.instance.portalLoop != null)
                GameHelper.instance.portalLoop.FadeIn(2f);
        }
    }

    AudioObject aud;

    void Slide()
    {
        numFrames++;
        // Friction of 0.98 per step, which becomes about 0.965 once below 15.
        myChar.generalSpeed *= 0.98f;
        if (myChar.generalSpeed <= 15)
        {
            myChar.generalSpeed *= 0.985f;
        }


        // Spawned once, 2115 ahead of the character.
        if (myChar.generalSpeed <= 43 && !spawnedAltar)
        {
            spawnedAltar = true;
            bag = Puppet.instantiate("Backgrounds/Environment6Pedestal").transform;
            aud = AudioController.Play("PPG_SFX_MOJO_Mecha_In_Flames");
            if (aud != null)
                aud.FadeIn(2f);
            pup.WaitToDo(() => { AudioController.Play("PPG_SFX_MOJO_Mecha"); },53);
            bag.parent = GameHelper.instance.levelContainer.transform;
            bag.position = new Vector3(MainChar.instance.transform.position.x + 2115, -430, 222);
            MovieClip bagClip = bag.GetComponentInChildren<MovieClip>();
            ParticleSystem boom = bag.GetComponentInChildren<ParticleSystem>();
            // Copies every collider in UnityParticleExplosion.allColliders into the particle
            // collision planes, from last to first.
            for (int i = UnityParticleExplosion.allColliders.Count; i-- > 0;)
                boom.collision.SetPlane(i, UnityParticleExplosion.allColliders[i]);
            if (!SaveObject.Get<Progress>().reachedBag)
            {
                // The bag starts 1000 behind the character. After a delay of 30 it glides back to
                // its original local position over 2.5, with stopSliding played 110 later.
                Vector3 endBagPos = bagClip.transform.localPosition;

                Vector3 bagPos = bagClip.transform.position;
                bagPos.x = MainChar.instance.transform.position.x - 1000;
                bagClip.transform.position = bagPos;
                bagClip.gotoAndPlay("sliding");
                pup.WaitToDo(()=> {
                    pup.WaitToDo(() => { bagClip.gotoAndPlay("stopSliding"); }, 110);
                    pup.Tween("slide", bagClip.transform.DOLocalMove(endBagPos, 2.5f).SetEase(Ease.OutSine));
                } ,30);
            }
            else
            {
                boom.gameObject.SetActive(false);
            }
            GameHelper.instance.bag = bag;
        }

        // At speed 4 or less the slide stops, and the cutscene follows after 100.
        if (myChar.generalSpeed <= 4)
        {
            pup.CancelUpdate("Slide");
            myChar.generalSpeed = 0;
            MainChar.instance.deactivateBoucaneFinishSlide();
            myChar.playAnim("finishOnGround", true);

            pup.WaitToDo(() =>
            {
                myChar.GameEndCutscene();
            }, 100);
        }
    }
}
