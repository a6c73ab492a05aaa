/*
 * A particle that bounces off every registered explosion collider and counts as out once it passes
 * left of xThreshold. Enabled instances keep themselves in the static allParticles list.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhysicalParticle : BaseParticle {
	public float size=25f;
    public float xThreshold = -1200;
    public static List<PhysicalParticle> allParticles = new List<PhysicalParticle>();
    public override void update()
    {
        if (!enabled) return;
        base.update();
        int i = UnityParticleExplosion.allColliders.Count;
        // A particle with no gravity skips collision entirely; SetupForBarrelBack relies on this.
        if (fY == 0) return;
        while (i-- > 0) {
            Transform colT = UnityParticleExplosion.allColliders[i];
            // Colliders parked at x -1000 or further left are ignored.
            if (colT.position.x > -1000)
            {
                // Offsets the particle by size against the collider's up, so a hit registers when
                // the particle's edge, not its centre, crosses the collider plane (negative dot
                // with up).
                Vector2 partNormal = ((Vector2)trans.position - (Vector2)colT.up * size - (Vector2)colT.position).normalized;
                Vector2 colNormal = new Vector2(colT.up.x, colT.up.y).normalized;
                if (Vector2.Dot(partNormal, colNormal) < 0)
                {
                    HitCollider(colNormal, colT.position);
                }
            }
        };
    }

    protected virtual void HitCollider(Vector2 up, Vector3 col) {
        Vector2 bounced = new Vector2(vX,vY);
        bounced = Vector2.Reflect(bounced, up);
        bounced *= 0.75f;
        // Pushes the particle back to size above the plane along the axis the normal mostly faces:
        // with up (0,1), x is kept and y becomes col.y plus size.
        trans.position = new Vector3(Mathf.Lerp(col.x + up.x * size, trans.position.x, Mathf.Abs(up.y)), Mathf.Lerp(col.y + up.y * size, trans.position.y, Mathf.Abs(up.x)), trans.position.z);
        // Only particles still moving right take the bounce. They lose a quarter of their speed,
        // then 3 x units, then 4%, and get a fresh spin. Others just lose 5% of x speed and half
        // their spin.
        if (vX > 0){
			vR = Random.Range(11f,17f);
			vX = bounced.x;
			vY = bounced.y;
			vX -= 3;
			vX *= 0.96f;
		}else{
			vX *= 0.95f;
			vR *= 0.5f;
		}
    }

	public override void Awake(){
		base.Awake ();
		frictX = 0.99f;
	}

	public override void begin(){
		enabled = true;
		base.begin ();
	}

    private void OnEnable()
    {
        allParticles.Add(this);
    }

    private void OnDisable()
    {
        allParticles.Remove(this);
    }

    public void Restart(){
		trans.parent = par;
	}

	public void noGrav(){
		vX = Random.Range (-10, 60);
	}

    public override bool isOut
    {
        get { return trans.position.x < xThreshold; }
    }

    internal void SetupForBarrelBack()
    {
        fY = 0;
        vY = 0;
    }
}
