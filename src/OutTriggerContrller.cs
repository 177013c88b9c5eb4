using UnityEngine;

public class OutTriggerContrller : MonoBehaviour
{
    public TriggerContrller trigger;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// A traffic car leaving this trigger is removed and the combo is lost.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("AI"))
        {
            other.GetComponent<CarContrllerTwo>().isHitObstacle = true;
            Destroy(other.gameObject);
            trigger.ResetCombo();
        }
    }
}
