/*
 * Scales each listed particle system's constant emission rate with this object's x position,
 * starting from the rate recorded in Start.
 */
using UnityEngine;

public class EmissionByPosition : MonoBehaviour {

    public float distanceToEmissionRatio;
    public ParticleSystem[] particleEffects;
    private float[] defaultEmission;
    private float startPos;
    private float timer;
    public float updateDelay;

    void Start () {
        defaultEmission = new float[particleEffects.Length];

        for ( int i = 0; i < particleEffects.Length; ++i) {
            if (particleEffects[i] != null) {
                defaultEmission[i] = particleEffects[i].emission.rate.constant;
            }
        }
    }
	
    void Update () {
        timer += Time.deltaTime;
        // Once the accumulated time passes updateDelay it is never reset, so from then on the
        // rates are rewritten every frame.
        if (timer > updateDelay) {
            for ( int i = 0; i < particleEffects.Length; ++i) {
                if (particleEffects[i] != null) {

                    ParticleSystem.EmissionModule em = particleEffects[i].emission;
                    ParticleSystem.MinMaxCurve current = em.rate;
                    // Rate = recorded rate + (x + startPos) × ratio; e.g. 10 + 5 × 2 = 20.
                    current.constant = defaultEmission[i] + (transform.position.x+startPos) * distanceToEmissionRatio;
                    em.rate = current;
                }
            }
        }
    }
}
