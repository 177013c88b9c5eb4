/*
 * Track spawn point. It places at most one obstacle at a time at its own pose, tracked by
 * isObstacleInit, and spawns AI cars set up with a speed, a name and a starting waypoint index.
 * InitObstacle refuses when canInitObstacle is off or an obstacle is already marked placed.
 * DestroyObstacle removes this object's first child and clears the mark, so another can be placed.
 */
using UnityEngine;

public class CheckPointContrller : MonoBehaviour
{
    public bool canInitObstacle;
    public bool isObstacleInit;
    public bool canInitPlayer = true;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public bool InitObstacle(GameObject obstacle,Transform parent,int index)
    {
        if(CanInitObstacle())
        {
            // The flag is set before spawning, so the next call in the same frame is refused.
            isObstacleInit = true;
            GameObject obs= Instantiate(obstacle,transform.position,transform.rotation,parent);
            ObstacleRootDataContrller obstacleRoot = obs.GetComponent<ObstacleRootDataContrller>();
            // The obstacle's root component is given the index it was spawned with.
            obstacleRoot.index = index;
            return true;
        }
        return false;
    }
    public void InitAI(GameObject AICar, Transform parent,string name,int index,float speed)
    {
        // The car is lifted 0.1 along the point's local up from the point's position.
        GameObject AIObj = Instantiate(AICar, transform.position + transform.up * 0.1f, transform.rotation, parent);
        CarContrllerTwo aiRoot = AIObj.GetComponent<CarContrllerTwo>();
        aiRoot.speed = speed;
        // Setting a component's name renames its GameObject.
        aiRoot.name = name;
        aiRoot.initIndex = index;
    }

    public void DestroyObstacle()
    {
        Destroy(transform.GetChild(0).gameObject);
        isObstacleInit = false;
    }

    private bool CanInitObstacle()
    {
        if (canInitObstacle && !isObstacleInit)
            return true;
        else
            return false;
    }
}
