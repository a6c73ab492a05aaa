/*
 * Steps a BaseParticle from its Puppet's update hooks, with a separate fixed-phase step, and pools
 * the object once the particle reports out or falls below y -2000.
 */
using UnityEngine;

public class ParticleSelfController : MonoBehaviour {

    Puppet pup;
    BaseParticle part;


    private void Awake()
    {
        pup = GetComponent<Puppet>();
        part = GetComponent<BaseParticle>();
    }

    void OnInstantiate()
    {
        pup.SetUpdate(UpdateParticle, "update");
        pup.SetUpdate(UpdateParticleFixed, "updateF", UpdatePhase.Fixed);


    }

    void UpdateParticleFixed()
    {
        part.fixUpdateNoTime();
    }

    void UpdateParticle()
    {
        part.updateNoTime();
        if (part.isOut || part.transform.position.y < -2000)
            pup.Pool();
    }

}
