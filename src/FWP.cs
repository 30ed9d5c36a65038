/*
 * Slows a particle burst shortly after it starts. After waiting 0.15 s it reads every live
 * particle, scales each velocity to a fifth, and writes them all back once.
 */
using System.Collections;
using UnityEngine;

public class FWP : MonoBehaviour
{
    private ParticleSystem particleSys;
    // Use this for initialization
    IEnumerator Start()
    {
        particleSys = GetComponent<ParticleSystem>();
        yield return new WaitForSeconds(0.15f);
        ParticleSystem.Particle[] all = new ParticleSystem.Particle[particleSys.particleCount];
        int count = particleSys.GetParticles(all);
        for (int i = 0; i < count; i++)
        {
            Vector3 speed = all[i].velocity;
            speed *= 0.2f;
            all[i].velocity = speed;
        }
        particleSys.SetParticles(all);
    }
}
