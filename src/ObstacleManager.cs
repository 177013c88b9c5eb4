/*
 * Spawns obstacles as children of this object during play until there are maxNumber of them,
 * skipping frames where AIManager's flag is up. The first one goes 5 to 9 waypoints past the
 * player. Each later one goes past the newest child by at least 25 units of path, then steps
 * forward until the waypoint accepts it. After five obstacles from the first two entries, the
 * sixth uses obstacleList[2] and the count restarts.
 */
using UnityEngine;

public class ObstacleManager : MonoBehaviour {

	public AIManager aiManager;
	private AIWaypointsContainer aiWayPoints;
	private CarContrllerTwo player;

	public GameObject[] obstacleList;
	[HideInInspector]
	public bool isInit;

	public int maxNumber;
	public int lastInitIndex;
	private bool initTwo;
	private bool isDelect;

	private int normalNumber;

	void Start () {
		aiWayPoints = GameObject.FindGameObjectWithTag("CheckPointManager").GetComponent<AIWaypointsContainer>();
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<CarContrllerTwo>();
		isInit = false;
		// -1 marks that no obstacle has been placed yet.
		lastInitIndex = -1;
		normalNumber = 0;
	}
	
	void Update () {
		if(GameStatusManager.Instance.gamestate == GameStatusManager.GameState.GAME && !aiManager.isInit && transform.childCount < maxNumber && player.isInit && !isDelect) {
			isInit = true;
			CreateObstacle();
			isInit = false;
		}
	}

    private void CreateObstacle()
    {
        if (lastInitIndex == -1)
        {
            // Integer Random.Range(0, 1) yields 0.
            int n = Random.Range(0, 1);
            normalNumber++;
            InitObstacle(obstacleList[n]);
        }
        else
        {
            int n;
            if (normalNumber == 5)
            {
                n = 2;
                normalNumber = 0;
                InitObstacle(obstacleList[n]);
            }
            else
            {
                // This yields 0 or 1.
                n = Random.Range(0, 2);
                if (n == 2)
                {
                    n--;
                }
                normalNumber++;
                InitObstacle(obstacleList[n]);
            }
        }
    }

	private void InitObstacle(GameObject obstacle) {
		int index;
		if(lastInitIndex == -1) {
			index = (player.arrivedCheckPointIndex + Random.Range(5,10)) % aiWayPoints.waypoints.Count;
		}else {
			float length = 0;
			int val = 1;
			// The newest child's waypoint index is the base for the next obstacle.
			int oldIndex = transform.GetChild(transform.childCount - 1).GetComponent<ObstacleRootDataContrller>().index;
			Vector3 position = aiWayPoints.waypoints[oldIndex].transform.position;
			// Example: from index 10 with 10-unit gaps, the length reaches 30 at waypoint 13, val
			// ends at 4, so the index is 14.
			while(length < 25) {
				int newIndex = (oldIndex + val) % aiWayPoints.waypoints.Count;
				Vector3 newPosition = aiWayPoints.waypoints[newIndex].transform.position;
				length += Vector3.Distance(position,newPosition);
				position = newPosition;
				val++;
			}
			index = (oldIndex + val) % aiWayPoints.waypoints.Count;
		}
		// Steps forward, wrapping, until the waypoint accepts the obstacle.
		while(!aiWayPoints.waypoints[index].InitObstacle(obstacle,transform,index)) {
			index ++;
			index %= aiWayPoints.waypoints.Count;
		}
		lastInitIndex = index;
	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, so childCount stays fixed while this loop runs.
	/// </summary>
	public void DeleChilds() {
		isDelect = true;
		for(int i = 0;i < transform.childCount;i++) {
			Destroy(transform.GetChild(i).gameObject);
		}
		isDelect = false;
	}
}
