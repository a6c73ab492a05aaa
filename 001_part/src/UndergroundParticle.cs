/*
 * A particle that damps its velocities on each update and counts as out once its x passes -1200.
 */
using UnityEngine;

public class UndergroundParticle : BaseParticle
{
    public override void Awake()
    {
        base.Awake();
    }

    public override void begin()
    {
        enabled = true;
        base.begin();
    }

    public override void update()
    {
        base.update();
        
                vX *= 0.92f;
                vY *= 0.83f;
                vR *= 0.83f;
    }

    public override bool isOut
    {
        get
        {
            return trans.position.x < -1200;
        }
    }

    public override void fixUpdate()
    {
        // Removes the friction loss scaled by time: with frictX 0.9 and timeScale 1, vX keeps 90%.
        vX -= vX*(1-frictX)*pup.time.timeScale;
    }

}
