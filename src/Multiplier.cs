/*
 * A trigger zone that replaces each ball passing through with a number of copies, set by the
 * multiplier field, scattered nearby. Copies are remembered so this zone never duplicates them
 * again. A ball younger than 0.1 s is also skipped, which stops fresh copies from being multiplied
 * again on the same spot.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Multiplier : MonoBehaviour
{
    [Header(" Components ")]
    [SerializeField] TextMeshPro multiplierText;
    [SerializeField] SpriteRenderer bandSpriteRenderer;

    [Header(" Settings ")]
    [SerializeField] int multiplier;

    List<GameObject> nonDuplicableObjects = new List<GameObject>();

    float timeToAcceptNewObjects = 0.2f;

    // Start is called before the first frame update
    protected void Start()
    {
        multiplierText.text = "x" + multiplier;
        bandSpriteRenderer.color = GetBandColor();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        // A moving zone stops on its first contact.
        if(this is MovingMultiplier)
        {
            GetComponent<MovingMultiplier>().StopMoving();
        }
        if(ObjectCanBeDuplicated(other.gameObject))
        {
            DuplicateObject(other.gameObject);
        }
    }

    bool ObjectCanBeDuplicated(GameObject obj)
    {
        for(int i = 0; i < nonDuplicableObjects.Count; i++)
        {
            if(nonDuplicableObjects[i] == obj)
            {
                return false;
            }
        }
        // Objects not in the list still need to have lived longer than 0.1 s.
        if(obj.GetComponent<Ball>().IsOldEnoughToBeDuplicated())
        {
            return true;
        }        
        return false;
    }

    void DuplicateObject(GameObject objectToDuplicate)
    {
        float range = 1f;
        // The original is destroyed after the loop, so a ball crossing an x3 zone becomes 3 balls,
        // a gain of two.
        for(int i = 0; i < multiplier; i++)
        {
            // The offset spans ±0.5 horizontally and ±1 vertically.
            Vector3 newPosition = objectToDuplicate.transform.position + 
                                    (Vector3.right * Random.Range(-range / 2, range / 2) + 
                                    Vector3.up * Random.Range(-range, range));
            GameObject newObject = Instantiate(objectToDuplicate, newPosition, Quaternion.identity, objectToDuplicate.transform.parent);
            // Restoring the name keeps copies from collecting a "(Clone)" suffix.
            newObject.name = objectToDuplicate.name;
            nonDuplicableObjects.Add(newObject);
        }
        Destroy(objectToDuplicate);
    }

    Color GetBandColor()
    {
        // Red rises and green falls as the multiplier goes from 2 to 7. x2 gives (0, 1), x4 gives
        // (0.4, 0.6), and x7 or above gives (1, 0).
        float r = Mathf.Clamp01((multiplier - 2) / 5f);
        float g = Mathf.Max(5 - (multiplier - 2), 0) / 5f;
        float b = 0.05f;
        return new Color(r, g, b, 0.75f);
    }
}
