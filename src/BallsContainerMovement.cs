/*
 * Drags the object sideways with the mouse. A press stores the starting mouse and object
 * positions. While the button is held, the object eases toward the start x plus the scaled
 * horizontal mouse offset, clamped to ±maxX.
 */
using UnityEngine;
using JetSystems;

public class BallsContainerMovement : MonoBehaviour
{
    [Header(" Positionning ")]
    [SerializeField] float maxX;
    [SerializeField] float unitsPerPixel;

    Vector3 firstPosition;
    Vector3 firstMousePosition;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetMouseButtonDown(0))
        {
            firstMousePosition = Input.mousePosition;
            StoreFirstPosition();
        }
        else if(Input.GetMouseButton(0))
        {
            // Only the x part of the pixel offset is used by Move, so vertical mouse motion has no
            // effect.
            Move((Input.mousePosition - firstMousePosition) * unitsPerPixel);
        }
    }

    public void StoreFirstPosition()
    {
        firstPosition = transform.position;
    }

    public void Move(Vector2 mouseDelta)
    {
        float targetX = firstPosition.x + mouseDelta.x;
        targetX = Mathf.Clamp(targetX, -maxX, maxX);
        // A factor of 0.2 closes a fifth of the remaining gap each frame, so the object eases
        // instead of snapping. Moving from 0 toward 5 gives 1, then 1.8.
        float newX = Mathf.Lerp(transform.position.x, targetX, 0.2f);
        transform.position = transform.position.With(x: newX);
    }

}
