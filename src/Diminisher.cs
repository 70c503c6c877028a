using UnityEngine;
using TMPro;

public class Diminisher : MonoBehaviour
{
    [Header(" Elements ")]
    [SerializeField] int diminishAmount;
    [SerializeField] TextMeshPro diminishAmountText;

    // Start is called before the first frame update
    void Start()
    {
        UpdateDiminishAmountText();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Each entering object is destroyed and lowers the count; at zero the obstacle removes itself.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        diminishAmount--;
        Destroy(other.gameObject);
        if(diminishAmount <= 0)
        {
            Destroy(gameObject);
        }
        UpdateDiminishAmountText();
    }

    void UpdateDiminishAmountText()
    {
        diminishAmountText.text = "-" + diminishAmount;
    }

}
