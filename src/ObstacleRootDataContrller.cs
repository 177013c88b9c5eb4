using UnityEngine;

public class ObstacleRootDataContrller : MonoBehaviour
{
    /// <summary>
    /// Index set by CheckPointContrller.InitObstacle when spawning.
    /// </summary>
    public int index;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
