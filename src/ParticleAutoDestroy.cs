/*
 * Each frame checks the particle system and destroys the game object once the system is no longer
 * alive.
 */
using UnityEngine;

public class ParticleAutoDestroy : MonoBehaviour
{
    private ParticleSystem mParticle;

    void Start()
    {
        mParticle = particleSystem;
    }

    void Update()
    {
        if(!mParticle.IsAlive())
        {
            Destroy(gameObject);
        }
    }
}
