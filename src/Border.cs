using UnityEngine;

public class Border : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Removes any object that leaves the play area through this trigger.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        Destroy(other.gameObject);
    }
}
