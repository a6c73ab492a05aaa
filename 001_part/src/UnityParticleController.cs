using UnityEngine;

public class UnityParticleController : MonoBehaviour
{
    protected ParticleSystem[] parts;
    private bool particlesWerePlaying = false;
    protected Transform myTrans;
    private bool overrideMe = false;
    private bool isPlaying = false;
    // stores all the ParticleSystems in the children

    protected virtual void Awake()
    {
        myTrans = transform;
        parts = GetComponentsInChildren<ParticleSystem>();
    }

    // if the gameobject becomes active we need to fire the particles
    void OnInstantiate()
    {
        // Marks the particles as playing so a later OnEnable restarts them.
        particlesWerePlaying = true;
        int i = parts.Length;
        while (i-- > 0)
        {
            ParticleSystem par = parts[i];
            par.time = 0;
            par.Play();
            int plane = UnityParticleExplosion.allColliders.Count;
            while (plane-- > 0)
            {
                // Each collider in UnityParticleExplosion.allColliders goes into the same-numbered
                // collision plane slot.
                par.collision.SetPlane(plane, UnityParticleExplosion.allColliders[plane]);
            }
        }
    }

    // make sure when the Particles get Disable that the state got saved
    void OnDisable()
    {
        int i = parts.Length;
        while (i-- > 0)
        {
            var par = parts[i];
            // Once overridePlay has run, the stored flag follows the override instead of the
            // systems; otherwise the last system checked decides it for all.
            if (overrideMe)
            {
                particlesWerePlaying = isPlaying;
            }
            else
            {
                particlesWerePlaying = par.isPlaying;
            }
            par.Pause();
        }
    }

    // make sure the particles that where playing will be played
    void OnEnable()
    {
        int i = parts.Length;
        while (i-- > 0)
        {
            var par = parts[i];
            if (particlesWerePlaying)
            {
                par.Play();
            }
        }
    }

    /// <summary>
    /// Stop clears isPlaying but leaves overrideMe set, so later disables keep using the override
    /// state.
    /// </summary>
    internal void overrideStop()
    {
        int i = parts.Length;
        while (i-- > 0)
        {
            parts[i].Stop();
            isPlaying = false;
        }
    }
    
    internal void overridePlay()
    {
        int i = parts.Length;
        while (i-- > 0)
        {
            var par = parts[i];
            overrideMe = true;
            isPlaying = true;
            par.Play();
        }
    }
}
