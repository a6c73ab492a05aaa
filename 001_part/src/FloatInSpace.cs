/*
 * Puts child particles into weightless, slowed motion: at once on instantiation if the main
 * character is in the rift, and again whenever a noGravity message arrives.
 */
using UnityEngine;

    public class FloatInSpace : Base {

        PhysicalParticle[] parts;

        void Awake() {
            // Cached once, so particles added later are skipped by OnNoGrav.
            parts = GetComponentsInChildren<PhysicalParticle>();
        }

        void OnInstantiate() {
            if (MainChar.instance.inRift) {
                OnNoGrav();
            }
            pup.Listen("noGravity", OnNoGrav);
        }

        void OnNoGrav() {
            int i = parts.Length;
            while (i-- > 0) {
                parts[i].noGrav();
            }
            time.FinishTimeScale();
            time.localTimeScale = 0.025f;
            time.update2TimeScale2();
            GetComponent<NormalParticleExplosion>().floatInSpace();
        }
    }
