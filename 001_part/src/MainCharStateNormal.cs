using UnityEngine;

/// <summary>
/// The normal flight: a landing on a gummy bounces the hero off it, with what the gummy gives.
/// </summary>
public class MainCharStateNormal : MainCharState
{
    public override void OnLandOnGummy(BasicEnemy enem)
    {
        bool stomp = myChar.stomping || myChar.fallStomping;
        base.OnLandOnGummy(enem);
        if (!stomp)
        {
            myChar.receiveVerticalBoost(enem.bounceToGive, 22f);
            myChar.receiveHorizontalBoost(enem.boostToGive);
        }
    }
}
