/*
 * A multiplier that slides between -maxX and maxX at moveSpeed. It stops when something enters its
 * trigger and resumes when BallsParent reports fewer than three balls.
 */
using UnityEngine;
using JetSystems;

public class MovingMultiplier : Multiplier
{
    [Header(" Movement ")]
    [SerializeField] float maxX;
    [SerializeField] float moveSpeed;
    int direction;

    // Start is called before the first frame update
    void Start()
    {
        // The base Start sets the label and band colour. It must be called explicitly because this
        // Start hides it.
        base.Start();
        direction = 1;
    }

    // Update is called once per frame
    void Update()
    {
        if(canMove)
            Move();
    }

    void Move()
    {
        float newX = transform.position.x + moveSpeed * direction * Time.deltaTime;
        newX = Mathf.Clamp(newX, -maxX, maxX);
        transform.position = transform.position.With(x: newX);
        // Direction flips only when the clamp pins x exactly on an edge.
        if(Mathf.Abs(newX) == Mathf.Abs(maxX))
        {
            direction *= -1;
        }
    }

    public bool canMove = true;
    public void StopMoving()
    {
        canMove = false;
    }
}
