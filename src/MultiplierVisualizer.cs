using UnityEngine;

/// <summary>
/// Runs in the editor so the band sprite follows collider edits while designing.
/// </summary>
[ExecuteInEditMode]
public class MultiplierVisualizer : MonoBehaviour
{
    [Header(" Elements ")]
    [SerializeField] BoxCollider boxCollider;
    [SerializeField] Transform spriteBandTransform;
    [SerializeField] int thickness;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        spriteBandTransform.localScale = boxCollider.size;   
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        for(int i = 0; i < thickness; i++)
        {
            // Draws nested cubes 0.01 smaller each to fake a thick outline.
            Vector3 thickenedSize = boxCollider.size - (Vector3.one * 0.01f * i);
            Gizmos.DrawWireCube(transform.position, thickenedSize);
        }
    }
}
