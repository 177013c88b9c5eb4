using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits beside CheckPointManager and holds the track's waypoints in driving order; the scene fills
/// the list.
/// </summary>
public class AIWaypointsContainer : MonoBehaviour {

	public List<CheckPointContrller> waypoints = new List<CheckPointContrller>();
}
