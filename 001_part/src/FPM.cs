/*
 * Builds the full set of missions and achievements in one pass, then connects achievement progress
 * to Unity's Social platform. StartMissions constructs Mission2, TimedMission2 and
 * MultipleGoalsMission2 objects through chained builder calls and keeps no reference to any of
 * them. It then registers OnAchievement2 as MissionMaster2's achievement callback, submits all
 * achievements if a user is signed in, and asks FPI to refresh from the save. The private static
 * helpers below are handed to individual missions through SetCheck, SetCustomTrigger and
 * SetActivateDeactivateUpdate, and they share static counters such as gummiesKilled and
 * numLaunches. Achievement reports go into a queue that OnAchievement2 fills and
 * SubmitNewAchievement drains, one entry per delay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Every member is static, so the counters and the achievement queue are process-wide state shared
/// by all missions that use these callbacks.
/// </summary>
public class FPM
{

    /// <summary>
    /// Works in three steps: construct every mission, wire achievement reporting, then refresh FPI
    /// from the save. The constructed objects are discarded at once, so keeping track of them is
    /// left to the Mission2 types.
    /// </summary>
    public static void StartMissions()
    {

        // This is the fifth constructor argument for teddyFlare0 to teddyFlare3. teddyFlare4
        // appends "rocketSlam1" to it, so that mission gets the different string
        // "teddyFlarerocketSlam1".
        var TEDDY_FLARE = "teddyFlare";


        // These lock keys are passed to SetLock below. Holding them in locals keeps every mission
        // that shares a key on exactly the same string, so a change here moves all of those
        // missions together.
        var TUTOMISSION = "tutoMission";
        var CHEST1 = "ChestLvl1";
        var CHEST2 = "ChestLvl2";
        var CHEST3 = "ChestLvl3";
        var CHEST7 = "ChestLvl7";
        var CHEST8 = "ChestLvl8";
        // NEWGAMEPLUS is often passed together with a chest key, as in SetLock(NEWGAMEPLUS,
        // CHEST1), so SetLock takes more than one key.
        var NEWGAMEPLUS = "newGamePlus";










        #region Achievements


        // The ids of these achievement missions are the keys of the two platform dictionaries at
        // the bottom. OnAchievement2 indexes androidAchievementsDictionairy with data.id, so an
        // achievement id with no entry there would throw KeyNotFoundException when its report
        // action runs.
        new Mission2("achiev_01_title", "pinataOpened", 1);

        new Mission2("achiev_02_title", "numLaunchador", 1);

        new Mission2("achiev_03_title", "numLaunchador", 2);

        new Mission2("achiev_04_title", "killBombCarrier", 100);

        new Mission2("achiev_05_title", "buddiesMet", 4);

        new Mission2("achiev_06_title", "cottonCandyImpact", 1);

        new Mission2("achiev_07_title", "opponentsDefeated", 5);

        new Mission2("achiev_08_title", "storyCompleted", 1);

        new Mission2("achiev_09_title", "mixTheFlavours", 6)
            .ResetOnStartGameplay();

        // miss 10

        new Mission2("achiev_11_title", "buddiesLaunch", 4);

        // SetCheck registers CheckShopBought for this mission. That method sets progress from the
        // shop's summed bought ratio scaled by mission.goal, and it writes the buffedOut save
        // flags once the mission is accomplished.
        new Mission2("achiev_12_title", "buffedOut", 200)
            .SetCheck(CheckShopBought);

        // miss 13

        new Mission2("achiev_14_title", "cakeEaten", 0.9f);

        new Mission2("achiev_15_title", "missionComplete", 105);

        new Mission2("achiev_16_title", "unlockAerodynamism", 1);

        new Mission2("achiev_17_title", "timeTravel", 1);

        new Mission2("achiev_18_title", "boughtGlitch", 3);

        // miss 19

        new Mission2("achiev_20_title", "timeAttackComplete", 6);


        // The reset trigger "baybeeFinish" is separate from the progress trigger "baybeeLogCut".
        // baybeeBunnies0 further down listens to "baybeeLogCutForMission" instead.
        new Mission2("achiev_23_title", "baybeeLogCut", 50)
            .SetResetTrigger("baybeeFinish");

        #endregion






        #region Story  
        // The three initialMission entries pass -10 in the fourth position and are locked behind
        // TUTOMISSION. The missions further down pass 0 or a value based on levelTen in that
        // position.
        new Mission2("initialMission1", "jellyRogerKilled", 5f, -10, "jellyRoger", 2)
            .AddProgressTrigger("jellyRogerFlyingKilled")
            .SetActivateDeactivateTrigger("startStomp", "stompFinished")
            .SetPicture("icon_missions_jellyRoger")
            .SetLock(TUTOMISSION);

        new Mission2("initialMission2", "inPuncheus", 1f, -10, "puncheusPilot", 1)
            .SetPicture("icon_missions_puncheusPilot")
              .SetLock(TUTOMISSION);

        new Mission2("initialMission3", "doorExit", 1f, -10, "initialMission3", 3)
            .SetPicture("icon_missions_doorsGiant")
              .SetLock(TUTOMISSION);



        // Each group's "…0" mission passes 0 in the fourth position and locks on NEWGAMEPLUS. Its
        // numbered follow-ups pass n + levelTen and lock on CHEST3; with levelTen at 10,
        // basicGummies1 passes 11.
        new Mission2("basicGummies0", "groundGummyKilled", 150, 0, "basicGummies", 1)
            .AddProgressTrigger("flyingGummyKilled")
            .SetActivateDeactivateTrigger("startStomp", "stompFinished")
            .SetLock(NEWGAMEPLUS)
            .SetPicture("icon_missions_rocketSlam");

        new Mission2("basicGummies1", "groundGummyKilled", 325, 1 + levelTen, "basicGummies", 3)
            .SetLock(CHEST3).AddProgressTrigger("flyingGummyKilled")
            .ResetOnStartGameplay()
            .SetPicture("icon_missions_gummyBasic");

        new Mission2("basicGummies2", "groundGummyKilled", 300, 2 + levelTen, "basicGummies", 2)
            .SetLock(CHEST3).AddProgressTrigger("flyingGummyKilled")
            .SetActivateDeactivateTrigger("startSpecial", "specialFinished")
            .SetPicture("icon_missions_gummyBasic");

        new Mission2("basicGummies3", "groundGummyKilled", 1500, 3 + levelTen, "basicGummies", 2)
            .SetLock(CHEST3).AddProgressTrigger("flyingGummyKilled")
            .SetPicture("icon_missions_gummyBasic");

        // (13000f / 13000) * 12750 evaluates to 12750f because the ratio is exactly 1; changing
        // only one of the two 13000s would rescale the result. The four timed trials pass "launch"
        // third and 90, 75, 60 and 45 fourth, for timeTrial0, 2, 3 and 4 in that order.
        new TimedMission2("timeTrial0", "distanceCovered", "launch", 90, (13000f / 13000) * 12750, levelTen, "timeTrial", 2)
            .SetLock(CHEST7)
            .ResetOnStartGameplay()
            .SetFailTrigger("startRift", true)
            .SetLock(NEWGAMEPLUS)
            .SetPicture("icon_missions_timeAttack");

        new TimedMission2("timeTrial2", "distanceCovered", "launch", 75, (13000f / 13000) * 12750, 1 + levelTen, "timeTrial", 2)
            .SetLock(CHEST8)
            .ResetOnStartGameplay()
            .SetFailTrigger("startRift", true)
            .SetPicture("icon_missions_timeAttack");

        new TimedMission2("timeTrial3", "distanceCovered", "launch", 60, (13000f / 13000) * 12750, 3 + levelTen, "timeTrial", 3)
            .SetLock(CHEST8)
            .ResetOnStartGameplay()
            .SetFailTrigger("startRift", true)
            .SetPicture("icon_missions_timeAttack");

        new TimedMission2("timeTrial4", "distanceCovered", "launch", 45, (13000f / 13000) * 12750, 5 + levelTen, "timeTrial", 4)
            .SetLock(CHEST3)
            .ResetOnStartGameplay()
            .SetFailTrigger("startRift", true)
            .SetPicture("icon_missions_timeAttack");

        // crashDoorSpecial0, 2 and 4 activate on "startSpecial" and deactivate on
        // "specialFinished". crashDoorCotonCandy counts "doorCottonCrash" and has no activation
        // window.
        new Mission2("crashDoorSpecial0", "doorReached", 1f, 0, "giantDoors", 1)
            .SetActivateDeactivateTrigger("startSpecial", "specialFinished")
            .SetLock(NEWGAMEPLUS)
            .SetPicture("icon_missions_doorsGiant");

        new Mission2("crashDoorSpecial2", "doorReached", 3f, 2 + levelTen, "giantDoors", 2)
            .SetLock(CHEST3)
            .SetActivateDeactivateTrigger("startSpecial", "specialFinished")
            .SetPicture("icon_missions_doorsGiant");

        new Mission2("crashDoorSpecial4", "doorReached", 2f, 4 + levelTen, "giantDoors", 2)
            .SetLock(CHEST3)
            .SetActivateDeactivateTrigger("startSpecial", "specialFinished")
            .ResetOnStartGameplay()
            .SetPicture("icon_missions_doorsGiant"); ;

        new Mission2("crashDoorCotonCandy", "doorCottonCrash", 1f, 3 + levelTen, "giantDoors", 3)
            .SetLock(CHEST3)
            .SetPicture("icon_missions_doorsGiant");

        // This chain calls SetLock twice, first with CHEST2 and then with NEWGAMEPLUS and CHEST1.
        // It also resets on "hurt", on top of ResetOnStartGameplay.
        new Mission2("distanceUnhurt0", "distanceCovered", 2500, 0, "distanceUnhurt", 3)
            .ResetOnStartGameplay().SetResetTrigger("hurt")
            .SetLock(CHEST2)
            .SetType("distance")
            .SetLock(NEWGAMEPLUS, CHEST1)
            .SetPicture("icon_missions_distance");

        new Mission2("distanceUnhurt1", "distanceCovered", 7500, 1 + levelTen, "distanceUnhurt", 3)
            .SetLock(CHEST3)
            .ResetOnStartGameplay()
            .SetResetTrigger("hurt")
            .SetType("distance")
            .SetPicture("icon_missions_distance");

        // Here "hurt" goes to SetFailTrigger, while distanceUnhurt0, 1 and 4 pass it to
        // SetResetTrigger. "startRift" is added as a second fail trigger, and the goal expression
        // again evaluates to 12750f.
        new Mission2("distanceUnhurt2", "distanceCovered", (13000f / 13000) * 12750f, 2 + levelTen, "distanceUnhurt", 2)
            .SetLock(CHEST3)
            .ResetOnStartGameplay()
            .SetFailTrigger("hurt")
            .SetType("distance")
            .SetFailTrigger("startRift")
            .SetPicture("icon_missions_distance");

        // SetCustomTrigger ties "setRiftDistance" to OnSetRiftDistance, which overwrites
        // mission.goal from FPI.inst.totalDistance. The goal can therefore change while the game
        // runs instead of staying at the constructor value.
        new Mission2("distanceUnhurt4", "distanceCovered", 11000, 4 + levelTen, "distanceUnhurt", 2)
            .SetLock(CHEST3)
            .ResetOnStartGameplay()
            .SetResetTrigger("hurt")
            .SetType("distance")
            .SetPicture("icon_missions_distance")
            .SetCustomTrigger("setRiftDistance", OnSetRiftDistance);

        // Every speedLimit mission uses type "onUpdate" and the "launch"/"endRun" window with
        // flags true, false. speedLimit1 and speedLimit4 count "timeUnderSpeed" and reset on
        // "overSpeed".
        new Mission2("speedLimit0", "timeOverSpeed", 30, 0, "speedLimit", 2)
            .SetType("onUpdate")
            .SetActivateDeactivateTrigger("launch", "endRun", true, false)
            .SetLock(NEWGAMEPLUS, CHEST2)
            .SetPicture("icon_missions_speedometer");

        new Mission2("speedLimit1", "timeUnderSpeed", 10, 1 + levelTen, "speedLimit", 3)
            .SetLock(CHEST3)
            .ResetOnStartGameplay()
            .SetResetTrigger("overSpeed")
            .SetType("onUpdate")
            .SetActivateDeactivateTrigger("launch", "endRun", true, false)
            .SetPicture("icon_missions_speedometer");

        new Mission2("speedLimit3", "timeOverSpeed", 240, 3 + levelTen, "speedLimit", 2)
            .SetLock(CHEST3)
            .SetType("onUpdate")
            .SetActivateDeactivateTrigger("launch", "endRun", true, false)
            .SetPicture("icon_missions_speedometer");

        new Mission2("speedLimit4", "timeUnderSpeed", 30, 4 + levelTen, "speedLimit", 2)
            .SetLock(CHEST3)
            .ResetOnStartGameplay()
            .SetResetTrigger("overSpeed")
            .SetType("onUpdate")
            .SetActivateDeactivateTrigger("launch", "endRun", true, false)
            .SetPicture("icon_missions_speedometer");

        // This is the only speedLimit entry with type "curSpd" and SetKeepMax(false). The other
        // speedLimit entries count time triggers instead.
        new Mission2("speedLimit5", "curSpd", 800, 5 + levelTen, "speedLimit", 2)
            .SetLock(CHEST3)
            .SetType("curSpd")
            .SetKeepMax(false)
            .ResetOnStartGameplay()
            .SetActivateDeactivateTrigger("launch", "endRun", true, false)
            .SetPicture("icon_missions_speedometer");

        // hunnyPotter0 and hunnyPotter3 count "duplicatedDog" only between "inHunnyPotter" and
        // "outHunnyPotter". hunnyPotter1 counts the entry trigger itself.
        new Mission2("hunnyPotter0", "duplicatedDog", 20, 0, "hunnyPotter", 3)
            .SetActivateDeactivateTrigger("inHunnyPotter", "outHunnyPotter", true, false)
            .SetLock(NEWGAMEPLUS, CHEST3)
            .SetPicture("icon_missions_hunnyPotter");

        new Mission2("hunnyPotter1", "inHunnyPotter", 2, 1 + levelTen, "hunnyPotter", 2)
            .SetLock(CHEST3)
            .SetPicture("icon_missions_hunnyPotter");

        new Mission2("hunnyPotter3", "duplicatedDog", 50, 3 + levelTen, "hunnyPotter", 3)
            .SetLock(CHEST3)
            .SetActivateDeactivateTrigger("inHunnyPotter", "outHunnyPotter", true, false)
            .SetPicture("icon_missions_hunnyPotter");

        new Mission2("robber0", "robbearGroundKilled", 12, 0, "robber", 2)
            .AddProgressTrigger("robbearFlyingKilled")
            .SetLock(NEWGAMEPLUS)
            .SetPicture("icon_missions_robbear"); 
        new Mission2("robber1", "robbearGroundKilled", 4, 1 + levelTen, "robber", 1)
            .SetLock(CHEST3)
            .AddProgressTrigger("robbearFlyingKilled")
            .ResetOnStartGameplay()
            .SetPicture("icon_missions_robbear");

        // MultipleGoalsMission2 gains a second goal through SetGoal: "robbearFlyingKilled" with
        // 1f, next to the constructor's "robbearGroundKilled" with 2.
        new MultipleGoalsMission2("robber2", "robbearGroundKilled", 2, 2 + levelTen, "robber", 1)
            .SetGoal("robbearFlyingKilled", 1f)
            .SetLock(CHEST3)
            .ResetOnStartGameplay()
            .SetPicture("icon_missions_robbear");

        new Mission2("robber3", "robbearFlyingKilled", 4, 3 + levelTen, "robber", 1)
            .SetLock(CHEST3)
            .SetPicture("icon_missions_robbear");

        new Mission2("robber4", "robbearGroundKilled", 5, 4 + levelTen, "robber", 1)
            .SetLock(CHEST3)
            .AddProgressTrigger("robbearFlyingKilled")
            .SetActivateDeactivateTrigger("startSpecial", "specialFinished")
            .SetPicture("icon_missions_robbear"); ;

        new Mission2("jellyRoger0", "jellyRogerKilled", 7, 0, "jellyRoger", 1)
            .AddProgressTrigger("jellyRogerFlyingKilled")
            .SetLock(NEWGAMEPLUS)
            .SetPicture("icon_missions_jellyRoger");

        new Mission2("jellyRoger1", "jellyRogerFlyingKilled", 6, 1 + levelTen, "jellyRoger", 1)
            .SetLock(CHEST3)
            .SetPicture("icon_missions_jellyRoger");

        new Mission2("jellyRoger2", "jellyRogerKilled", 4, 2 + levelTen, "jellyRoger", 1)
            .SetLock(CHEST3)
            .ResetOnStartGameplay()
            .AddProgressTrigger("jellyRogerFlyingKilled")
            .SetPicture("icon_missions_jellyRoger");

        new Mission2("jellyRoger3", "jellyRogerKilled", 10, 3 + levelTen, "jellyRoger", 2)
            .SetLock(CHEST3)
            .AddProgressTrigger("jellyRogerFlyingKilled")
            .SetPicture("icon_missions_jellyRoger");

        // In this window a kill event, "jellyRogerKilled", opens it and "bounce" closes it. Both
        // trailing flags are true here, whereas the teddyFlare missions pass true, false for the
        // same "bounce" close.
        new Mission2("jellyRoger4", "touchAnySpecial", 1, 4 + levelTen, "jellyRoger", 2)
            .SetLock(CHEST3)
            .ResetOnStartGameplay()
            .SetActivateDeactivateTrigger("jellyRogerKilled", "bounce", true, true)
            .SetPicture("icon_missions_jellyRoger");

        new Mission2("teddyFlare0", "touchAnySpecial", 1, 0, TEDDY_FLARE, 2)
            .SetActivateDeactivateTrigger("stompOffTeddyFlare", "bounce", true, false)
            .SetLock(NEWGAMEPLUS)
            .SetPicture("icon_missions_teddyFlare");

        new Mission2("teddyFlare1", "touchAnySpecial", 2, 1 + levelTen, TEDDY_FLARE, 2)
            .SetLock(CHEST3)
            .SetActivateDeactivateTrigger("stompOffTeddyFlare", "bounce", true, false)
            .SetPicture("icon_missions_teddyFlare"); ;

        new Mission2("teddyFlare2", "inFlare", 3, 2 + levelTen, TEDDY_FLARE, 2)
            .SetLock(CHEST3)
             .ResetOnStartGameplay()
             .SetPicture("icon_missions_teddyFlare");

        new Mission2("teddyFlare3", "touchAnySpecial", 2, 3 + levelTen, TEDDY_FLARE, 3)
            .SetLock(CHEST3)
             .ResetOnStartGameplay()
             .SetActivateDeactivateTrigger("stompOffTeddyFlare", "bounce", true, false)
             .SetPicture("icon_missions_teddyFlare");

        // Concatenation makes this mission's fifth argument "teddyFlarerocketSlam1", unlike the
        // plain TEDDY_FLARE used by the other four teddyFlare missions.
        new Mission2("teddyFlare4", "inFlare", 8, 4 + levelTen, TEDDY_FLARE + "rocketSlam1", 1)
            .SetLock(CHEST3)
            .SetPicture("icon_missions_teddyFlare");


        new Mission2("wannabear0", "wannabearKilled", 10, 0, "wannabear", 1)
            .SetLock(NEWGAMEPLUS, CHEST1)
            .SetPicture("icon_missions_wannabear");

        new Mission2("wannabear1", "wannabearKilled", 6, 1 + levelTen, "wannabear", 1)
            .ResetOnStartGameplay()
            .SetLock(CHEST3)
            .SetPicture("icon_missions_wannabear");

        new Mission2("wannabear2", "wannabearKilled", 20, 2 + levelTen, "wannabear", 1)
            .SetLock(CHEST3)
            .SetPicture("icon_missions_wannabear");

        new Mission2("wannabear3", "wannabearKilled", 10, 3 + levelTen, "wannabear", 1)
            .SetLock(CHEST3)
            .ResetOnStartGameplay()
            .SetPicture("icon_missions_wannabear");

        new Mission2("wannabear4", "wannabearKilled", 30, 4 + levelTen, "wannabear", 1)
            .SetLock(CHEST3)
            .SetPicture("icon_missions_wannabear");

        new Mission2("wannabear5", "wannabearKilled", 5, 5 + levelTen, "wannabear", 2)
            .SetLock(CHEST3)
            .ResetOnStartGameplay()
            .SetResetTrigger("wannabearMissed")
            .SetPicture("icon_missions_wannabear");

        // The same "startExplosionMorbucks" trigger goes to both SetActivateDeactivateTrigger and
        // SetResetTrigger, together with ResetOnStartGameplay.
        new Mission2("puncheusPilot1", "groundGummyKilled", 4, 0, "puncheusPilot", 2)
            .AddProgressTrigger("flyingGummyKilled")
            .ResetOnStartGameplay()
            .SetActivateDeactivateTrigger("startExplosionMorbucks", "endExplosionMorbucks")
            .SetResetTrigger("startExplosionMorbucks")
            .SetLock(NEWGAMEPLUS)
            .SetPicture("icon_missions_puncheusPilot");

        new Mission2("puncheusPilot0", "puncheusPilotHit", 3, 1 + levelTen, "puncheusPilot", 2)
            .SetLock(CHEST3)
            .SetPicture("icon_missions_puncheusPilot");

        new Mission2("puncheusPilot2", "flyingGummyKilled", 3, 2 + levelTen, "puncheusPilot", 3)
            .SetActivateDeactivateTrigger("startExplosionMorbucks", "endExplosionMorbucks")
            .SetLock(CHEST3)
            .SetPicture("icon_missions_puncheusPilot");

        new Mission2("puncheusPilot3", "groundGummyKilled", 30, 3 + levelTen, "puncheusPilot", 1)
            .AddProgressTrigger("flyingGummyKilled")
            .SetActivateDeactivateTrigger("startExplosionMorbucks", "endExplosionMorbucks")
            .SetLock(CHEST3)
            .SetPicture("icon_missions_puncheusPilot");

        // Passes 3 + levelTen (13), the same value as puncheusPilot3, so two missions in this
        // group share that fourth argument.
        new Mission2("puncheusPilot4", "puncheusPilotSuccess", 2, 3 + levelTen, "puncheusPilot", 1)
            .SetLock(CHEST3)
            .SetPicture("icon_missions_puncheusPilot");

        new Mission2("puncheusPilot5", "touchAnySpecial", 5, 4 + levelTen, "puncheusPilot", 1)
            .SetActivateDeactivateTrigger("startExplosionMorbucks", "endExplosionMorbucks")
            .SetLock(CHEST3)
            .SetPicture("icon_missions_puncheusPilot");

        new Mission2("jelEBoom0", "jelEBoomSuccess", 2, 0, "jelEBoom", 2)
            .SetLock(NEWGAMEPLUS, CHEST1)
            .SetPicture("icon_missions_jelEBoom");

        new Mission2("jelEBoom1", "jelEBoomSmash", 5, 1 + levelTen, "jelEBoom", 2)
            .SetLock(CHEST3)
            .SetPicture("icon_missions_jelEBoom");

        new Mission2("jelEBoom2", "inJelEBoom", 2, 2 + levelTen, "jelEBoom", 2)
            .SetLock(CHEST3)
            .ResetOnStartGameplay()
            .SetPicture("icon_missions_jelEBoom");

        // The window opens on "barrelShoot" and closes on "touchBarrel". "outJelEBoom" is
        // registered as an extra deactivation with false.
        new Mission2("jelEBoom3", "flyingGummyKilled", 2, 3 + levelTen, "jelEBoom", 4)
            .SetLock(CHEST3)
            .SetActivateDeactivateTrigger("barrelShoot", "touchBarrel", true, false)
            .SetDeactivateTrigger("outJelEBoom", false)
            .SetPicture("icon_missions_jelEBoom");

        new Mission2("gumdalf0", "flyingGummyKilled", 15, 0, "gumdalf", 4)
            .SetActivateDeactivateTrigger("inGumdalf", "outGumdalf", true, false)
            .SetLock(NEWGAMEPLUS, CHEST2)
            .SetPicture("icon_missions_gumdalf"); ;

        new Mission2("gumdalf1", "gumdalfSuccess", 3, 1 + levelTen, "gumdalf", 1)
            .SetLock(CHEST3)
            .SetPicture("icon_missions_gumdalf");

        new Mission2("gumdalf2", "flyingGummyKilled", 10, 2 + levelTen, "gumdalf", 2)
            .SetLock(CHEST3)
            .SetActivateDeactivateTrigger("inGumdalf", "outGumdalf", true, false)
            .ResetOnStartGameplay()
            .SetPicture("icon_missions_gumdalf"); ;

        new Mission2("gumdalf3", "inGumdalf", 2, 3 + levelTen, "gumdalf", 2)
            .SetLock(CHEST3)
            .ResetOnStartGameplay()
            .SetPicture("icon_missions_gumdalf");

        new Mission2("gumdalf4", "flyingGummyKilled", 8, 4 + levelTen, "gumdalf", 3)
            .SetLock(CHEST3)
            .ResetOnStartGameplay()
            .SetActivateDeactivateTrigger("inGumdalf", "outGumdalf", true, false)
            .SetResetTrigger("inGumdalf")
            .SetPicture("icon_missions_gumdalf");

        // This MultipleGoalsMission2 has no SetGoal call, so its only goal is the one given to the
        // constructor. It resets on "outPricklyPair".
        new MultipleGoalsMission2("pricklyPair0", "jemmicaGemCaught", 3, 0, "pricklyPair", 1)
            .SetResetTrigger("outPricklyPair")
            .SetLock(NEWGAMEPLUS, CHEST3)
            .SetPicture("icon_missions_pricklyPair");

        new Mission2("pricklyPair1", "jemmicaDiamondCaught", 400, 1 + levelTen, "pricklyPair", 2)
            .SetLock(CHEST3)
            .SetActivateDeactivateTrigger("inPricklyPair", "outPricklyPair", true, false)
            .SetPicture("icon_missions_pricklyPair");

        new Mission2("pricklyPair2", "jemmicaGemCaught", 8, 2 + levelTen, "pricklyPair", 2)
            .SetLock(CHEST3)
            .ResetOnStartGameplay()
            .SetPicture("icon_missions_pricklyPair");

        new Mission2("pricklyPair3", "flyingGummyKilled", 7, 3 + levelTen, "pricklyPair", 1)
            .SetLock(CHEST3)
            .SetActivateDeactivateTrigger("inPricklyPair", "outPricklyPair", true, false)
            .SetPicture("icon_missions_pricklyPair");

        new Mission2("pricklyPair4", "jemmicaGemCaught", 15, 4 + levelTen, "pricklyPair", 2)
            .SetLock(CHEST3)
            .SetPicture("icon_missions_pricklyPair");

        // pricklyPair4 and pricklyPair4_1 both pass 4 + levelTen (14). They differ in trigger,
        // count and in whether the "inPricklyPair" window applies.
        new Mission2("pricklyPair4_1", "jemmicaDiamondCaught", 1000, 4 + levelTen, "pricklyPair", 2)
            .SetLock(CHEST3)
            .SetActivateDeactivateTrigger("inPricklyPair", "outPricklyPair", true, false)
            .SetPicture("icon_missions_pricklyPair");

        new Mission2("wormageddon0", "molegummyKilled", 25, 0, "wormageddon", 2)
            .ResetOnStartGameplay()
            .SetActivateDeactivateTrigger("inWormageddon", "outWormageddon", true, false)
            .SetLock(NEWGAMEPLUS, CHEST3)
            .SetPicture("icon_missions_wormaggedon");

        new Mission2("wormageddon1", "wormageddonSuccess", 3, 1 + levelTen, "wormageddon", 1)
            .SetLock(CHEST3)
            .SetPicture("icon_missions_wormaggedon");

        new Mission2("wormageddon2", "touchAnySpecial", 6, 2 + levelTen, "wormageddon", 3)
            .SetLock(CHEST3)
            .SetActivateDeactivateTrigger("inWormageddon", "outWormageddon", true, false)
            .SetPicture("icon_missions_wormaggedon");

        // The window is "diamondBlast" to "goDown" with no flags, and the counted trigger
        // "inCotonCandy" is one that other missions use as an activation trigger.
        new Mission2("wormageddon3", "inCotonCandy", 3, 3 + levelTen,"wormageddon", 3)
            .SetLock(CHEST3)
            .SetActivateDeactivateTrigger("diamondBlast", "goDown")
            .SetPicture("icon_missions_wormaggedon");

        new Mission2("wormageddon4", "molegummyKilled", 50, 4 + levelTen, "wormageddon", 1)
            .SetLock(CHEST3)
            .ResetOnStartGameplay()
            .SetActivateDeactivateTrigger("inWormageddon", "outWormageddon", true, false)
            .SetPicture("icon_missions_wormaggedon");

        new Mission2("cop0", "policeKilled", 7, 0, "cop", 2)
            .ResetOnStartGameplay()
            .SetLock(NEWGAMEPLUS, CHEST2)
            .SetPicture("icon_missions_cops");

        new Mission2("cop1", "policeKilled", 20, 1 + levelTen, "cop", 1)
            .SetLock(CHEST3)
            .SetActivateDeactivateTrigger("startSpecial", "specialFinished")
            .SetPicture("icon_missions_cops");

        // Starts and resets on "startStomp", so within a stomp window the count of 3 begins again
        // at every stomp start.
        new Mission2("cop2", "policeKilled", 3, 2 + levelTen, "cop", 1)
            .SetLock(CHEST3)
            .ResetOnStartGameplay()
            .SetActivateDeactivateTrigger("startStomp", "stompFinished")
            .SetResetTrigger("startStomp")
            .SetPicture("icon_missions_cops");

        new Mission2("cop3", "policeKilled", 50, 3 + levelTen, "cop", 1)
            .SetLock(CHEST3)
            .SetPicture("icon_missions_cops");

        new Mission2("cop4", "policeKilled", 25, 4 + levelTen, "cop", 2)
            .SetLock(CHEST3)
            .ResetOnStartGameplay()
            .SetPicture("icon_missions_cops");

        new Mission2("perfectLaunch0", "perfectLaunch", 2, 0, "perfectLaunch", 1)
            .SetResetTrigger("failPerfectLaunch")
            .SetLock(NEWGAMEPLUS)
            .SetPicture("icon_missions_launch")
            .SetPicture("icon_missions_launch");

        // Fails on "touchOpponent" or "InRift". perfectLaunch2 instead fails on "notInRift"; the
        // two trigger strings differ in case and in meaning.
        new Mission2("perfectLaunch1", "reachStoryEnd", 1, 1 + levelTen, "perfectLaunch", 1)
            .SetLock(CHEST3)
            .SetFailTrigger("touchOpponent")
            .SetFailTrigger("InRift")
            .SetPicture("icon_missions_launch")
            .SetPicture("icon_missions_launch");

        new Mission2("perfectLaunch1_1", "perfectLaunch", 3, 1 + levelTen, "perfectLaunch", 2)
            .SetLock(CHEST3)
            .SetResetTrigger("failPerfectLaunch")
            .SetPicture("icon_missions_launch")
            .SetPicture("icon_missions_launch");

        new Mission2("perfectLaunch2", "doorBusted", 1, 2 + levelTen, "perfectLaunch", 3)
            .SetLock(CHEST3)
            .SetFailTrigger("touchOpponent")
            .SetFailTrigger("notInRift")
            .SetPicture("icon_missions_launch")
            .SetPicture("icon_missions_launch");

        new Mission2("perfectLaunch3", "perfectLaunch", 4, 3 + levelTen, "perfectLaunch", 2)
            .SetLock(CHEST3)
            .SetResetTrigger("failPerfectLaunch")
            .SetPicture("icon_missions_launch")
            .SetPicture("icon_missions_launch");

        // This mission has two activation windows, two reset triggers and an extra
        // SetDeactivateTrigger on "jellyRogerKilled" with false. It is the most heavily configured
        // chain here.
        new Mission2("rocketSlam0", "groundGummyKilled", 6, 0, "rocketSlam", 1)
            .AddProgressTrigger("flyingGummyKilled")
            .ResetOnStartGameplay()
            .SetActivateDeactivateTrigger("startStomp", "stompFinished")
            .SetActivateDeactivateTrigger("inCotonCandy", "outCotonCandyAfter", true, false)
            .SetDeactivateTrigger("jellyRogerKilled", false)
            .SetResetTrigger("inCotonCandy")
            .SetResetTrigger("startStomp")
            .SetLock(NEWGAMEPLUS)
            .SetPicture("icon_missions_rocketSlam")
            .SetPicture("icon_missions_rocketSlam");

        new Mission2("rocketSlam1", "rocketSlamRefill", 18, 1 + levelTen, "rocketSlam", 2)
            .SetLock(CHEST3)
            .ResetOnStartGameplay()
            .SetPicture("icon_missions_rocketSlam"); ;

        // Uses 12750 directly, the same value the rift-distance expressions evaluate to. It fails
        // on "rocketSlamEmpty".
        new Mission2("rocketSlam1_1", "distanceCovered", 12750, 1 + levelTen, "rocketSlam", 2)
            .SetLock(CHEST3)
            .ResetOnStartGameplay()
            .SetFailTrigger("rocketSlamEmpty")
            .SetType("distance")
            .SetPicture("icon_missions_distance");

        new Mission2("rocketSlam2", "rocketSlamRefill", 75, 2 + levelTen, "rocketSlam", 2)
            .SetLock(CHEST3)
            .SetPicture("icon_missions_rocketSlam");

        new Mission2("rocketSlam3", "rocketSlamRefill", 20, 3 + levelTen, "rocketSlam", 2)
            .SetLock(CHEST3)
            .SetActivateDeactivateTrigger("inCotonCandy", "outCotonCandy", true, false)
            .SetPicture("icon_missions_rocketSlam");

        new Mission2("rocketSlam4", "rocketSlamRefill", 25, 4 + levelTen, "rocketSlam", 1)
            .SetLock(CHEST3)
            .SetActivateDeactivateTrigger("startSpecial", "specialFinished")
            .SetPicture("icon_missions_rocketSlam");

        new Mission2("sweetImpact0", "inCotonCandy", 1, 0, "sweetImpact", 2)
            .SetLock(NEWGAMEPLUS, CHEST3)
            .SetPicture("icon_missions_cotonCandy");

        new Mission2("sweetImpact1", "inCotonCandy", 2, 1 + levelTen, "sweetImpact", 2)
            .SetLock(CHEST3)
            .ResetOnStartGameplay()
            .SetPicture("icon_missions_cotonCandy");

        new Mission2("sweetImpact2", "gummyKilledBySweetImpact", 75, 2 + levelTen, "sweetImpact", 2)
            .SetLock(CHEST3)
            .SetPicture("icon_missions_cotonCandy");

        new Mission2("sweetImpact3", "inCotonCandy", 4, 3 + levelTen, "sweetImpact", 2)
            .SetLock(CHEST3)
            .ResetOnStartGameplay()
            .SetPicture("icon_missions_cotonCandy");

        // SetActivateDeactivateUpdate takes a predicate, IsLowSpeed, instead of trigger names.
        // This is the only mission here configured that way.
        new Mission2("sweetImpact4", "inCotonCandy", 1, 4 + levelTen, "sweetImpact", 2)
            .SetLock(CHEST3)
            .SetActivateDeactivateUpdate(IsLowSpeed)
            .SetPicture("icon_missions_cotonCandy");

        new Mission2("sweetImpact5", "inCotonCandy", 1, 5 + levelTen, "sweetImpact", 3)
            .SetLock(CHEST3)
            .SetActivateDeactivateTrigger("doorBusted", "doorOver")
            .SetPicture("icon_missions_cotonCandy");

        // Starts counting on "freeFallStomp", although the window still closes on the same
        // "stompFinished" as the startStomp missions.
        new Mission2("burritoBison1", "groundGummyKilled", 30, 2 + levelTen, "mainchars", 1)
            .SetLock(CHEST3)
            .AddProgressTrigger("flyingGummyKilled")
            .SetActivateDeactivateTrigger("freeFallStomp", "stompFinished")
            .SetPicture("icon_missions_burritoBison");

        new Mission2("PineAppleSpank1", "touchAnySpecial", 15, 3 + levelTen, "mainchars", 1)
            .SetLock(CHEST3)
            .SetActivateDeactivateTrigger("beginHook", "endHook")
            .SetPicture("icon_missions_pineappleSpank");

        // Counts ground kills made during one flight and credits them when the flight ends.
        // "flyingPollo" activates it and BeginFlying clears gummiesKilled; each
        // "groundGummyKilled" runs AddKill; "notFlyingPollo" runs CompileKill, which pushes the
        // total back through MissionMaster2.Increment on this mission's own trigger; "touchGround"
        // discards the count. Example: three kills, then notFlyingPollo while isPollo is true,
        // raises progress by 3; three kills followed by touchGround add nothing.
        new Mission2("elPollo1", "groundGummyKilledWhileFlying", 35, 4 + levelTen, "mainchars", 4)
            .SetLock(CHEST3)
            .SetActivateTrigger("flyingPollo")
            .SetCustomTrigger("flyingPollo", BeginFlying)
            .SetCustomTrigger("groundGummyKilled", AddKill)
            .SetDeactivateTrigger("notFlyingPollo2", true)
            .SetCustomTrigger("notFlyingPollo", CompileKill)
            .SetCustomTrigger("touchGround", x => { gummiesKilled = 0; })
            .SetType("aftermath")
            .SetPicture("icon_missions_elPollo");

        // Lvl 6 playWithNose
        new Mission2("playWithNose1", "runCompleted", 1, 2 + levelTen, "playWithNose", 2)
            .SetLock(CHEST3)
            .SetCustomTrigger("endRun", PlayWithNose)
            .SetPicture("icon_missions_nose");

        // Lvl 7 AirMaster
        new TimedMission2("airMaster1", "time", "launch", 12, 12, 1 + levelTen, "airMaster", 4)
            .SetLock(CHEST3)
            .ResetOnStartGameplay()
            .SetResetTrigger("groundGummyKilled")
            .SetResetTrigger("hurt")
            .SetResetTrigger("touchGround")
            .SetResetTrigger("belowGround")
            .SetDeactivateTrigger("endRun", false)
            .SetPicture("icon_missions_airMaster");

        // Shares the four reset triggers of airMaster1 and airMaster3, but it is a plain Mission2
        // counting flying kills, without ResetOnStartGameplay or an "endRun" deactivation.
        new Mission2("airMaster2", "flyingGummyKilled", 10, 2 + levelTen, "airMaster", 3)
            .SetLock(CHEST3)
            .SetResetTrigger("groundGummyKilled")
            .SetResetTrigger("hurt")
            .SetResetTrigger("touchGround")
            .SetResetTrigger("belowGround")
            .SetPicture("icon_missions_airMaster");


        // Same shape as airMaster1 with 15 in place of 12 in both numeric positions; its progress
        // trigger is "time".
        new TimedMission2("airMaster3", "time", "launch", 15, 15, 3 + levelTen, "airMaster", 3)
            .SetLock(CHEST3)
            .ResetOnStartGameplay()
            .SetResetTrigger("groundGummyKilled")
            .SetResetTrigger("hurt")
            .SetResetTrigger("touchGround")
            .SetResetTrigger("belowGround")
            .SetDeactivateTrigger("endRun", false)
            .SetPicture("icon_missions_airMaster");

        new Mission2("airMaster4", "flyingGummyKilled", 15, 4 + levelTen, "airMaster", 3)
            .SetLock(CHEST3)
            .SetResetTrigger("groundGummyKilled")
            .SetResetTrigger("hurt")
            .SetResetTrigger("touchGround")
            .SetResetTrigger("belowGround")
            .SetPicture("icon_missions_airMaster");

        // The window opens on "inSpecial" and closes on "noMoreSpecialExtended".
        new Mission2("specialGummies1", "inSpecialBegin", 2, 1 + levelTen, "specialGummies", 1)
            .SetLock(CHEST3)
            .SetActivateDeactivateTrigger("inSpecial", "noMoreSpecialExtended")
            .SetPicture("icon_missions_transfertTo");

        // Resets on "noMoreSpecial" while the window closes on "noMoreSpecialExtended". These are
        // two separate triggers, so a reset does not have to close the window.
        new Mission2("specialGummies4", "inSpecialBegin", 2, 4 + levelTen, "specialGummies", 5)
            .SetLock(CHEST3)
            .SetActivateDeactivateTrigger("inSpecial", "noMoreSpecialExtended")
            .SetResetTrigger("noMoreSpecial")
            .ResetOnStartGameplay()
            .SetPicture("icon_missions_transfertTo");

        // baybeeBunnies0 and mojoTheJojo0 lock on the literals "baybeeBunnyX" and "mojoTheJojoX"
        // instead of the chest constants.
        new Mission2("baybeeBunnies0", "baybeeLogCutForMission", 20, 4 + levelTen, "baybeeBunnies", 4)
            .SetLock("baybeeBunnyX")
            .SetPicture("icon_missions_baybeeBunnies");
        new Mission2("mojoTheJojo0", "mojoGoodHat", 1, 3 + levelTen, "mojoTheJojo", 2)
          .SetLock("mojoTheJojoX")
          .SetPicture("icon_missions_mojoTheJojo");

        #endregion




        // The callback is assigned before SubmitAllAchievements, so any achievement callback
        // raised during that call is already routed to OnAchievement2.
        MissionMaster2.UpdateAchievementCallback = OnAchievement2;

        // Social.Active is Unity's active social platform. The bulk submission happens only for an
        // authenticated local user, and OnAchievement2's action checks this again when each queued
        // report runs.
        if (Social.Active.localUser.authenticated)
        {
            MissionMaster2.SubmitAllAchievements();
        }

        // Runs last, once every mission above has been constructed.
        FPI.inst.OnSaveRefresh();
    }



    /// <summary>
    /// Replaces the goal with one hundredth of the distance past 12000. Example: totalDistance
    /// 52000 gives (52000 - 12000) * 0.01 = 400; a totalDistance of 10000 gives -20.
    /// </summary>
    private static void OnSetRiftDistance(Mission2 mission)
    {
        mission.goal = ((FPI.inst.totalDistance - 12000L) * 1f) * 0.01f;
    }

    /// <summary>
    /// Returns false for every input and ignores both arguments.
    /// </summary>
    static bool IncrementNoSucceed(Mission2 arg1, bool arg2)
    {
        return false;
    }

    /// <summary>
    /// Calls Achieved once progress reaches or passes goal; equality counts, so progress 5 with
    /// goal 5 succeeds.
    /// </summary>
    static void CheckIfSucceedPrickly6(Mission2 mission)
    {
        if (mission.progress >= mission.goal)
            mission.Achieved();
    }

    /// <summary>
    /// numLaunches is post-incremented before the comparison, so the calls seeing 0, 1 and 2 add
    /// nothing and every call from the fourth on adds one. numLaunches is changed only here, and
    /// the counter is shared by every mission that uses this callback.
    /// </summary>
    static void PlayWithNose(Mission2 mission)
    {
        if (numLaunches++ > 2)
            mission.progress++;
    }



    /// <summary>
    /// Credits the kills counted during one flight to the elPollo mission's own trigger.
    /// </summary>
    private static void CompileKill(Mission2 mission)
    {
        


        // Returning here leaves the mission active and skips the Increment call, so a flight with
        // no kills credits nothing.
        if (gummiesKilled == 0)
        {
            return;
        }


        // Kills are credited only if the character is still in Pollo mode at the moment this runs;
        // otherwise they are dropped below.
        if (MainChar.instance.isPollo)
        {
            MissionMaster2.Increment("groundGummyKilledWhileFlying", gummiesKilled);
        }


        // The count is cleared before Deactivate, so the next flight starts from zero even if no
        // "flyingPollo" reset arrives.
        gummiesKilled = 0;
        mission.Deactivate();
    }

    /// <summary>
    /// Adds one per ground kill during a flight; CompileKill later reads this total and clears it.
    /// </summary>
    private static void AddKill(Mission2 mission)
    {
        gummiesKilled++;
    }

    /// <summary>
    /// Clears any kills left from before this flight started.
    /// </summary>
    private static void BeginFlying(Mission2 mission)
    {
        gummiesKilled = 0;
    }

    /// <summary>
    /// True below a general speed of 50.5; it is false whenever MainChar.instance is null, so no
    /// mission activates before the character exists.
    /// </summary>
    private static bool IsLowSpeed(Mission2 mission)
    {
        return MainChar.instance != null && GameHelper.instance.generalSpeed < 50.5f;
    }


    /// <summary>
    /// Schedules Deactivate after a wait of 1 under a key built from the mission id, so each
    /// mission's pending deactivation has its own key.
    /// </summary>
    private static void DeactivateAfterShortTime(Mission2 mission)
    {
        GameMaster.allPlaysPuppet.WaitToDo(mission.Deactivate, 1, mission.id + "deactivate");
    }
    /// <summary>
    /// Counts punches in mission["reach2"] and adds one to progress when two of them land before
    /// the scheduled reset. Example: a punch sets reach2 to 1 and schedules a reset to 0 after 10;
    /// a second punch before then makes it 2, adds progress and cancels that reset.
    /// </summary>
    private static void PunchFirework(Mission2 mission)
    {
        // Punches are ignored outside gameplay, so neither the counter nor the timer changes then.
        if (GameMaster.ingame)
        {
            mission["reach2"] += 1f;

            if (mission["reach2"] >= 2f)
            {
                mission.progress++;
                GameMaster.allPlaysPuppet.CancelWaitToDo(mission.id + "punchFirework");
            }
            else
            {
                // Scheduling again under the same key for each first punch gives every pending
                // reset one shared name, which lets the cancel call above find it.
                GameMaster.allPlaysPuppet.WaitToDo(() => { mission["reach2"] = 0f; }, 10, mission.id + "punchFirework");
            }
        }

    }


    /// <summary>
    /// Recomputes progress from the shop's answers instead of counting triggers.
    /// </summary>
    private static void CheckShopBought(Mission2 mission)
    {
        // Echo collects one Vector2 from each responder to "checkBoughtAdvancement"; the code sums
        // x over y as a bought-to-total ratio.
        Vector2[] answers = Master.caller.Echo<Vector2>("checkBoughtAdvancement");
        Vector2 total = new Vector2();
        // Counts i down from Length - 1 to 0; order does not matter for a sum.
        for (int i = answers.Length; --i > -1;)
        {
            total += answers[i];
        }

        // Example: answers (3, 10) and (2, 10) sum to (5, 20), so progress is 5 / 20 * goal; with
        // goal 200 that is 50.
        mission.progress = total.x / total.y * mission.goal;

        if (mission.state == Mission2State.accomplished)
        {
            SaveObject.Get<Progress>().buffedOut = true;
            // buffedOut is set, and overclockLevel is raised to at least 0 without lowering any
            // positive level.
            SaveObject.Get<Progress>().overclockLevel = Mathf.Max(0, SaveObject.Get<Progress>().overclockLevel);
        }
    }

    /// <summary>
    /// Maps achievement mission ids to named achievement identifiers, keyed by the same
    /// achiev_NN_title ids as the missions above.
    /// </summary>
    private static Dictionary<string, string> iosAchievementsDictionairy = new Dictionary<string, string>()
    {
        // story
        {"achiev_01_title", "01_Allegro"},
        {"achiev_02_title", "02_GirlRescued"},
        {"achiev_03_title", "03_FamilyReunion"},
        {"achiev_05_title", "05_SnuggleTime" },
        {"achiev_06_title", "06_FabulousGirl"},
        {"achiev_07_title", "07_AllOpponentsDefeat"},
        {"achiev_08_title", "08_RetrieveChemecalX"},
        {"achiev_09_title", "09_AllTroublemakers"},
        //missing 10
        {"achiev_11_title", "11_LaunchAllSnuggleBuddies"},
        {"achiev_12_title", "12_Powerbuff"},
        {"achiev_13_title", "13_BunkerBombPPG"},
        {"achiev_14_title", "14_BrickBreaker"},
        {"achiev_15_title", "15_MissionAccomplished"},
        {"achiev_16_title", "16_SpeedOfLight"},
        {"achiev_17_title", "17_TimeDasher"},
        {"achiev_18_title", "18_GlitchesPPG"},
        {"achiev_20_title", "20_ViralSpiral"},
        {"achiev_23_title", "23_BaybeeMaster"}
    };

    /// <summary>
    /// OnAchievement2's report action reads this map, indexing it by data.id to get the id passed
    /// to Social.Active.ReportProgress.
    /// </summary>
    private static Dictionary<string, string> androidAchievementsDictionairy = new Dictionary<string, string>
    {
        {"achiev_01_title", "PLAY_GAMES_ACHIEVEMENT_ID_01"},
        {"achiev_02_title", "PLAY_GAMES_ACHIEVEMENT_ID_02"},
        {"achiev_03_title", "PLAY_GAMES_ACHIEVEMENT_ID_03"},
        {"achiev_04_title", "PLAY_GAMES_ACHIEVEMENT_ID_04"},
        {"achiev_05_title", "PLAY_GAMES_ACHIEVEMENT_ID_05" },
        {"achiev_06_title", "PLAY_GAMES_ACHIEVEMENT_ID_06"},
        {"achiev_07_title", "PLAY_GAMES_ACHIEVEMENT_ID_07"},
        {"achiev_08_title", "PLAY_GAMES_ACHIEVEMENT_ID_08"},
        {"achiev_09_title", "PLAY_GAMES_ACHIEVEMENT_ID_09"},
        {"achiev_11_title", "PLAY_GAMES_ACHIEVEMENT_ID_11"},
        {"achiev_12_title", "PLAY_GAMES_ACHIEVEMENT_ID_12"},
        {"achiev_13_title", "PLAY_GAMES_ACHIEVEMENT_ID_13"},
        {"achiev_14_title", "PLAY_GAMES_ACHIEVEMENT_ID_14"},
        {"achiev_15_title", "PLAY_GAMES_ACHIEVEMENT_ID_15"},
        {"achiev_16_title", "PLAY_GAMES_ACHIEVEMENT_ID_16"},
        {"achiev_17_title", "PLAY_GAMES_ACHIEVEMENT_ID_17"},
        {"achiev_18_title", "PLAY_GAMES_ACHIEVEMENT_ID_18"},
        {"achiev_20_title", "PLAY_GAMES_ACHIEVEMENT_ID_20"},
        {"achiev_23_title", "PLAY_GAMES_ACHIEVEMENT_ID_23"}
    };
    /// <summary>
    /// Holds the latest pending report action per achievement id; a newer update replaces an older
    /// one that has not been sent yet.
    /// </summary>
    private static Dictionary<string, Action> achievementSubmissions = new Dictionary<string, Action>();
    /// <summary>
    /// Holds the send order for the ids in achievementSubmissions, with no duplicates, so
    /// SubmitNewAchievement takes entries first in, first out.
    /// </summary>
    private static List<string> achievementSubmissionsL = new List<string>();
    /// <summary>
    /// Queues one report for an achievement; repeated updates before it is sent merge into a single
    /// report.
    /// </summary>
    private static void OnAchievement2(Mission2Data data)
    {
        Action action = () =>
        {
            // Progress and goal are read when the action runs, not when it is queued, so the
            // report uses the latest values. Example: progress 0.45 with goal 0.9 reports 50
            // percent.
            double percent = MissionMaster2.Get(data.id).progress / MissionMaster2.Get(data.id).goal * 100f;
            if (Social.Active.localUser.authenticated)
            {
                Social.Active.ReportProgress(androidAchievementsDictionairy[data.id], percent, AchievementReported);
            }
        };
        // Overwriting the entry keeps only the newest action for this id, and the check below
        // keeps the id from being queued twice.
        achievementSubmissions[data.id] = action;
        if (!achievementSubmissionsL.Contains(data.id))
        {
            achievementSubmissionsL.Add(data.id);
        }
        SubmitNewAchievement();
    }

    /// <summary>
    /// True while a send is scheduled, which stops a second send from being scheduled in parallel.
    /// </summary>
    private static bool coolingDownAchievement = false;

    /// <summary>
    /// Drains the queue one report at a time, 70 units apart. Example: three ids queued together
    /// are reported at about 70, 140 and 210.
    /// </summary>
    private static void SubmitNewAchievement()
    {
        if (achievementSubmissionsL.Count > 0 && !coolingDownAchievement)
        {
            coolingDownAchievement = true;
            PuppetMaster.WaitToDo(() =>
            {
                // Key and action are both removed before the action runs, so an update arriving
                // during the wait queues a new entry instead of being lost.
                var key = achievementSubmissionsL[0];
                achievementSubmissionsL.RemoveAt(0);
                var action = achievementSubmissions[key];
                achievementSubmissions.Remove(key);
                action();
                // The flag must be cleared before the recursive call, or that call would see the
                // cooldown and stop the queue.
                coolingDownAchievement = false;
                SubmitNewAchievement();
            }, 70, "achievementSubmissionNow");
        }
    }

    /// <summary>
    /// The callback that ReportProgress requires; the success flag is ignored.
    /// </summary>
    private static void AchievementReported(bool success)
    {
    }

    /// <summary>
    /// Shared by BeginFlying, AddKill, CompileKill and the "touchGround" lambda of elPollo1, so
    /// these helpers must keep the same one-flight-at-a-time order.
    /// </summary>
    private static int gummiesKilled;

    /// <summary>
    /// Read and incremented only in PlayWithNose.
    /// </summary>
    private static int numLaunches;

    /// <summary>
    /// A static initializer, so it is already 10 when StartMissions builds expressions such as 2 +
    /// levelTen (12).
    /// </summary>
    private static int levelTen = 10;
}
