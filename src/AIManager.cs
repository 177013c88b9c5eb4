/*
 * Keeps a group of AI cars as children of this object during play, adding one per frame until
 * there are MaxNumber of them. Each new car gets a waypoint index ahead of the player or of the
 * newest AI child, and a speed a little below the player's. CheckPointManager then places the car,
 * and the index steps forward until a placement succeeds. isInit is raised only around the spawn
 * call, and ObstacleManager checks it before spawning.
 */
using UnityEngine;

public class AIManager : MonoBehaviour {

	public GameObject AI;
	public int MaxNumber;

	[HideInInspector]
	public bool isInit;
	private bool isDelect;

	private int lastInitIndex;
	private CarContrllerTwo player;
	private CheckPointManager checkPointManager;
	private float distance;// 待生成出的车与玩家之间 的距离
	
	void Start () {
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<CarContrllerTwo>();
		checkPointManager = GameObject.FindGameObjectWithTag("CheckPointManager").GetComponent<CheckPointManager>();
		isInit = false;
	}
	
	void Update () {
		if(GameStatusManager.Instance.gamestate == GameStatusManager.GameState.GAME && player.isInit && !isDelect) {
			if(transform.childCount < MaxNumber) {
				isInit = true;
				if(player.speed <= 9) {
					distance = 20;
				}else if(player.speed <= 12) {
					distance = 15;
				}else {
					distance = 10;
				}
				CreatAI();
				isInit = false;
			}else {
				// Once the group is full, the remembered index is cleared, so a later spawn with
				// no children left starts again from the player.
				lastInitIndex = 0;
			}
		}
	}

	public bool InitAI(int index,float speed) {
		if (!checkPointManager.InitAICar (AI, transform, transform.childCount.ToString (), index, speed))
			return false;
		return true;
	}

	private void CreatAI() {
		// Integer Random.Range leaves out its upper bound, so lowSpeed is 2 or 3 and val is 4 to
		// 7.
		int lowSpeed = Random.Range(2,4);
		int index = lastInitIndex;
		if(lastInitIndex == 0 && transform.childCount == 0) {
			int val = Random.Range(4,8);
			index = player.arrivedCheckPointIndex + val;
		}
		if(transform.childCount != 0) {
			// The new car goes three waypoints past the newest child, wrapped, and no further than
			// 15 past the player; with 100 waypoints a child at 98 gives 101 % 100 = 1.
			index = transform.GetChild(transform.childCount - 1).GetComponent<CarContrllerTwo>().arrivedCheckPointIndex + 3;
			index %= checkPointManager.aiWayPoints.waypoints.Count;
			int maxIndex = (player.arrivedCheckPointIndex + 15) % checkPointManager.aiWayPoints.waypoints.Count;
			if(index > maxIndex) {
				index = maxIndex;
			}
			// A one-waypoint gap is widened to two; e.g. a child at 5 with the index capped at 6
			// gives gap 1, so the index becomes 7.
			int gap = index-(transform.GetChild(transform.childCount - 1).GetComponent<CarContrllerTwo>().arrivedCheckPointIndex);
			if(gap < 2 && gap > 0) {
				index ++;
			}
			if(gap < 0 && gap > -2) {
				index --;
				if(index < 0) {
					index = 0;
				}
			}
		}
		// Example: player speed 10 and lowSpeed 3 give 7; the value is capped at 12 but has no
		// lower bound.
		float AISpeed = player.speed - lowSpeed;
		if(AISpeed > 12) {
			AISpeed = 12;
		}
		index %= checkPointManager.aiWayPoints.waypoints.Count;
		// CheckPointManager reduces the index modulo the waypoint count, so the growing index
		// wraps.
		while(!InitAI(index,AISpeed)) {
			index++;
		}
		lastInitIndex = index;
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, so childCount stays fixed while this loop
	/// walks every child.
	/// </summary>
	public void DeleChilds() {
		isDelect = true;
		for(int i = 0;i < transform.childCount;i++) {
			Destroy(transform.GetChild(i).gameObject);
		}
		isDelect = false;
	}
}
