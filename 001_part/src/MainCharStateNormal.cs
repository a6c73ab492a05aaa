using UnityEngine;

/// <summary>
/// The normal flight: a landing on a gummy bounces the hero off it, a little faster.
/// </summary>
public class MainCharStateNormal : MainCharState
{
    public override void OnLandOnGummy(BasicEnemy enem)
    {
        bool stomp = myChar.stomping || myChar.fallStomping;
        base.OnLandOnGummy(enem);
        if (!stomp)
        {
            myChar.receiveVerticalBoost(4f, 22f);
            myChar.receiveHorizontalBoost(2f);
        }
    }
}
