using UnityEngine;
using JetSystems;

public class EffectsManager : MonoBehaviour
{
    [Header(" Particles ")]
    [SerializeField] ParticleSystem levelCompleteParticles;

    /// <summary>
    /// Subscribed in Awake and removed in OnDestroy so a reloaded scene leaves no stale handler.
    /// </summary>
    void Awake()
    {
        UIManager.onLevelCompleteSet += PlayLevelCompleteParticles;
    }

    void OnDestroy()
    {
        UIManager.onLevelCompleteSet -= PlayLevelCompleteParticles;
    }

    /// <summary>
    /// The star count passed by the event is ignored here.
    /// </summary>
    void PlayLevelCompleteParticles(int none)
    {
        levelCompleteParticles.Play();
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
