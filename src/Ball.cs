/*
 * Gives each spawned ball a random hue and a random size at start, and records when it was
 * created. Multiplier uses that age to refuse to duplicate very young balls.
 */
using UnityEngine;
using TMPro;

public class Ball : MonoBehaviour
{
    [Header(" Settings ")]
    [SerializeField] Renderer renderer;

    float birthDate;

    void Awake()
    {
        birthDate = Time.time;
    }

    // Start is called before the first frame update
    void Start()
    {
        renderer.material.SetColor("_BaseColor", GetRandomColor());

        transform.localScale = Random.Range(0.7f, 1f) * Vector3.one;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Saturation and value are fixed, so every ball has the same muted brightness and only its hue
    /// varies.
    /// </summary>
    Color GetRandomColor()
    {
        float h = Random.Range(0, 1f);
        float s = 0.55f;
        float v = 0.7f;
        return Color.HSVToRGB(h, s, v);
    }

    float GetAge()
    {
        return Time.time - birthDate;
    }

    public bool IsOldEnoughToBeDuplicated()
    {
        // A clone made by a Multiplier runs its own Awake and gets a fresh birth time, so it
        // cannot be multiplied again for 0.1 s.
        return GetAge() > 0.1f;
    }
}
