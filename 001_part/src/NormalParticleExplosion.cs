/*
 * Plays a burst of child particles. explode places the object, explode2 gives each BaseParticle an
 * outward velocity and spin, and the puppet then drives per-frame and fixed-phase updates, in
 * scaled or unscaled form depending on isGameplay. After normalExplosionTime the burst may end:
 * once every particle reports isOut, the object and its particles are destroyed when deleteMe is
 * set, or the object is pooled otherwise. In update the burst also drifts left with the level's
 * speed unless withSpeed is off.
 */
using UnityEngine;

public class NormalParticleExplosion : MonoBehaviour
{
    BaseParticle[] parts;
    public int normalExplosionTime = 90;
    public float explosionStrengthMin;
    public float explosionStrengthMax;
    public float explosionXForce;
    public float explosionYForce;
    public float randomFactor;
    public bool deleteMe;
    protected Puppet pup;
    public float rotationSpeed = 7;
    public bool isGameplay = true;
    public bool withSpeed = true;
    private bool beginClear;
    public bool onDoor;

    public void Awake()
    {
        pup = GetComponent<Puppet>();

        parts = GetComponentsInChildren<BaseParticle>();

        int i = parts.Length;
        while (i-- > 0)
        {
            // Each particle is woken here and given the shared puppet before any explode call
            // drives it.
            parts[i].Awake();
            parts[i].pup = pup;
        }
    }

    public void explode(Transform trans, Vector3 diff)
    {
        // Taking the target's parent and offsetting its local position places the burst in the
        // target's own space.
        transform.parent = trans.parent;
        transform.localPosition = trans.localPosition + diff;

        explode2();
    }
    public void explode(Vector3 pos)
    {
        transform.position = pos;

        explode2();
    }

    protected virtual void explode2()
    {
        transform.localScale = new Vector3(1, 1, 1);
        Vector3 center = transform.position;
        int i = parts.Length;
        while (i-- > 0)
        {
            BaseParticle part = parts[i];
            part.begin();
            // The direction is the particle's offset from the center, jittered by randomFactor on
            // x and y and tilted by the forces, then normalized so strength alone sets the speed.
            Vector3 velocity = part.transform.position - center;
            velocity.x += Random.Range(-randomFactor, randomFactor);
            velocity.y += Random.Range(-randomFactor, randomFactor);
            velocity = velocity + new Vector3(explosionXForce, explosionYForce);
            velocity.Normalize();
            Vector3 localDir = part.transform.localPosition;
            localDir.Normalize();
            // Spin opposes the local direction: a particle at local (1, 0) with rotationSpeed 7
            // gets -3.5 plus half of an integer from -3 to 2, since the integer Random.Range
            // excludes its max.
            part.vR = ((localDir.x + localDir.y) * -rotationSpeed + Random.Range(-3, 3)) * .5f;
            velocity *= Random.Range(explosionStrengthMin, explosionStrengthMax);
            // The forces are added again after scaling, so they shift both the direction and the
            // final speed.
            part.vX = velocity.x + explosionXForce;
            part.vY = velocity.y + explosionYForce;
        }

        if (isGameplay)
        {
            pup.SetUpdate(update, "update");
            pup.SetUpdate(fixUpdate, "fixupdate", UpdatePhase.Fixed);
        }
        else
        {
            pup.SetUpdate(updateNoTime, "update");
            pup.SetUpdate(fixUpdateNoTime, "fixupdate", UpdatePhase.Fixed);
        }
        // Until beginClear turns true no particle counts as out, so the burst lasts at least
        // normalExplosionTime.
        beginClear = false;
        pup.WaitToDo(() =>
        {
            beginClear = true;
        }, normalExplosionTime, phase: UpdatePhase.Fixed );
    }

    void fixUpdateNoTime()
    {
        int i = parts.Length;
        while (i-- > 0)
        {
            parts[i].fixUpdateNoTime();
        }
    }


    void updateNoTime()
    {
        int i = parts.Length;
        int stillIn = i;
        while (i-- > 0)
        {
            parts[i].updateNoTime();
            if (beginClear && parts[i].isOut) stillIn--;
        }
        // An empty parts array makes stillIn zero at once, so the burst ends on its first update.
        if (stillIn == 0)
        {
            if (deleteMe)
            {
                // The particles are destroyed one by one before the root object.
                i = parts.Length;
                while (i-- > 0)
                {
                    Destroy(parts[i].gameObject);
                }
                Destroy(gameObject);
            }
            else pup.Pool();
        }
    }
    public virtual void fixUpdate()
    {
        int i = parts.Length;
        while (i-- > 0)
        {
            parts[i].fixUpdate();
        }
    }

    public virtual void update()
    {
        int i = parts.Length;
        int stillIn = i;
        while (i-- > 0)
        {
            parts[i].update();
            if (beginClear && parts[i].isOut) stillIn--;
        }
        if (stillIn == 0)
        {
            if (deleteMe)
            {
                i = parts.Length;
                while (i-- > 0)
                {
                    Destroy(parts[i].gameObject);
                }
                Destroy(gameObject);
            }
            else pup.Pool();
        }

        // Moves the burst left by generalSpeed times timeTimeScale each update, so it scrolls with
        // the level.
        if (withSpeed) transform.Translate(-GameHelper.instance.generalSpeed * GameHelper.timeTimeScale, 0, 0);
    }

    /// <summary>
    /// Runs the same end check as update but without the drift.
    /// </summary>
    public virtual void updateNoSpeed()
    {
        int i = parts.Length;
        int stillIn = i;
        while (i-- > 0)
        {
            parts[i].update();
            if (beginClear && parts[i].isOut) stillIn--;
        }
        if (stillIn == 0)
        {
            if (deleteMe)
            {
                i = parts.Length;
                while (i-- > 0)
                {
                    Destroy(parts[i].gameObject);
                }
                Destroy(gameObject);
            }
            else pup.Pool();
        }
    }

    internal void floatInSpace()
    {
        // Only the frame update is swapped; the fixed-phase update set by explode2 stays in place.
        pup.SetUpdate(updateNoSpeed, "update");
    }
}
