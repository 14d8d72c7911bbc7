/*
 * Drives fore and rear foot particle systems from grounded state and speed. When airborne, both
 * are stopped. When grounded, both emission rates are set from one speed curve and both systems
 * play.
 */
using UnityEngine;

public class FeetParticlesController : MonoBehaviour
{
    [Header("Scamper Particles")]
    public AnimationCurve scamperParticlesBySpeed;

    public ParticleSystem scamperFore;
    public ParticleSystem scamperRear;

    public void UpdateScamperParticles(bool isGrounded, float velocity)
    {
        if (!isGrounded)
        {
            scamperFore.Stop();
            scamperRear.Stop();
            return;
        }

        var emFore = scamperFore.emission;
        // The emission module is a handle onto the system, so assigning to this local still
        // changes the particle system's rate.
        emFore.rateOverTime = new ParticleSystem.MinMaxCurve(scamperParticlesBySpeed.Evaluate(velocity));
        scamperRear.Play();

        var emRear = scamperRear.emission;
        emRear.rateOverTime = new ParticleSystem.MinMaxCurve(scamperParticlesBySpeed.Evaluate(velocity));
        scamperFore.Play();
    }
}
