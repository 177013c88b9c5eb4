/*
 * Gives AIManager a way to place an AI car at a waypoint of the AIWaypointsContainer on this
 * object, refusing waypoints whose isObstacleInit flag is set.
 */
using UnityEngine;

public class CheckPointManager : MonoBehaviour {

	private CarContrller player;

	[HideInInspector]
	public AIWaypointsContainer aiWayPoints;//用数组将检测点存储起来 AI初始化要使用的脚本 

	void Start () {
		aiWayPoints = GetComponent<AIWaypointsContainer>();
	}
	
	void Update () {
	
	}

	public bool InitAICar(GameObject AICar,Transform parent,string name,int index,float speed) {
		// Example: index 103 with 100 waypoints becomes 3.
		int initIndex = index % aiWayPoints.waypoints.Count;
		if(!CanInit (initIndex))
			return false;
		aiWayPoints.waypoints [initIndex].InitAI (AICar,parent,name,initIndex,speed);
		return true;
	}

	public bool CanInit(int index) {
		int initIndex = index % aiWayPoints.waypoints.Count;
		if(aiWayPoints.waypoints[initIndex].isObstacleInit)
			return false;
		return true;
	}
}
