using UnityEngine;

public class Sky : MonoBehaviour
{
    [Header(" Settings ")]
    public Transform target;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Keeps the sky centred on the target each frame.
        transform.position = target.position;
    }
}
