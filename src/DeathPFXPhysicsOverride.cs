/*
 * Each physics step this component reads the live particles of its particle system, eases the
 * velocity of those sitting inside a Water-layer 2D collider toward floatVelocity, and writes them
 * back.
 */
using UnityEngine;

public class DeathPFXPhysicsOverride : MonoBehaviour {

    private ParticleSystem pfx;
    private ParticleSystem.Particle[] particles;

    [SerializeField]
    private Vector3 floatVelocity = Vector3.zero;
    [SerializeField]
    private float maxVelocityChange = 0f;


    // Use this for initialization
    void Start () {
        pfx = GetComponent<ParticleSystem>();

        // Sized to the system's particle cap so GetParticles can fill every live particle.
        particles = new ParticleSystem.Particle[pfx.main.maxParticles];
    }
	
	void FixedUpdate () {
        int numLiving = pfx.GetParticles(particles);


        for (int i = 0; i < numLiving; i++) {

            // A zero radius makes this a point test at the particle's position.
            if (Physics2D.OverlapCircle(particles[i].position, 0f, 1 << LayerMask.NameToLayer("Water"))) {
                particles[i].velocity = Vector3.MoveTowards(particles[i].velocity, floatVelocity, maxVelocityChange);
            }
        }

        // Passing numLiving writes back only the particles that were read.
        pfx.SetParticles(particles, numLiving);
    }
}
