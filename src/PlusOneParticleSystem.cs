/*
 * A static entry point that moves one shared particle system to a position and plays it. The first
 * instance in the scene serves every call.
 */
using TMPro;
using UnityEngine;


public class PlusOneParticleSystem : MonoBehaviour
{
    private static PlusOneParticleSystem instance;
    [Header(" Particle Systems ")]
    public ParticleSystem plusOneParticleSystem;

    void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public static void PlayPlusOneParticles(Vector3 position)
    {
        // The same system is moved before each Play, so calls in quick succession reuse it rather
        // than creating new particles elsewhere.
        instance.plusOneParticleSystem.transform.position = position;
        instance.plusOneParticleSystem.Play();
    }
}
