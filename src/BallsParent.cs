/*
 * A single shared transform that every dropped ball is parented under, so its child count serves
 * as the number of live balls.
 */
using UnityEngine;

public class BallsParent : MonoBehaviour
{
    public static BallsParent instance;

    void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
        else
        {
            // A later copy destroys its own game object and leaves the first instance in place.
            Destroy(this.gameObject);
        }
    }

    public Transform GetTransform()
    {
        return transform;
    }

    public bool StillHaveBalls()
    {
        // Also lets a moving multiplier resume once fewer than three balls remain. Only the first
        // one found is affected.
        if(transform.childCount < 3 && FindObjectOfType<MovingMultiplier>() != null)
        {
            FindObjectOfType<MovingMultiplier>().canMove = true;
        }
        return transform.childCount > 0;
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
