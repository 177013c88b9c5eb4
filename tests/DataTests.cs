/*
 * Checks saved data and waypoint rules by calling the scripts directly. The data checks cover the
 * best score and revival coins, including what a second DataManager reads back. The waypoint
 * checks cover how a waypoint takes one obstacle and then refuses traffic, and how car indexes
 * past the end of the track wrap around.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules under the scenes: saved data, and what a waypoint takes.</summary>
public class DataTests {
	[Fact]
	public void BestScoreIsKeptOnlyWhenBetterAndCoinsNeverGoBelowZeroAcrossARestart() {
		World.Fresh(World.NewPrefs());
		var data = new DataManager();
		// 812.6 is kept as 813, and the lower 500 that follows must not replace it.
		data.SetBestScore(812.6f);
		data.SetBestScore(500);
		Assert.Equal(813, data.ReturnHistoryRecord());
		Assert.False(data.ReduceRevivalCoins());
		data.AddRevivalCoins(2);
		Assert.True(data.ReduceRevivalCoins());
		PlayerPrefs.path = PlayerPrefs.path;
		var restarted = new DataManager();
		Assert.Equal(813, restarted.ReturnHistoryRecord());
		Assert.Equal(1, restarted.ReturnRevivalCoins());
	}

	[Fact]
	public void AWaypointTakesOneObstacleThenNoTrafficAndIndexesWrap() {
		World.Load();
		var manager = GameObject.FindGameObjectWithTag("CheckPointManager").GetComponent<CheckPointManager>();
		GameObject ai = GameStatusManager.Instance.aiManager.AI;
		int count = World.Track.waypoints.Count;
		CheckPointContrller point = World.Track.waypoints[40];
		Assert.True(point.InitObstacle(Scenes.obstacleManager.obstacleList[0], Scenes.obstacleManager.transform, 40));
		Assert.False(point.InitObstacle(Scenes.obstacleManager.obstacleList[1], Scenes.obstacleManager.transform, 40));
		Assert.Equal(1, Scenes.obstacleManager.transform.childCount);
		// 40 + count wraps to waypoint 40, which holds the obstacle, so the car is refused; 41 +
		// count wraps to 41, where it is taken.
		Assert.False(manager.InitAICar(ai, World.Traffic, "0", 40 + count, 5));
		Assert.True(manager.InitAICar(ai, World.Traffic, "0", 41 + count, 5));
		World.Run(World.Frame);
		var car = World.Traffic.GetChild(0).GetComponent<CarContrllerTwo>();
		Assert.Equal(41, car.initIndex);
		Assert.Equal(5, car.speed);
		Assert.Equal(0, Vector3.Distance(World.Track.waypoints[41].transform.position + Vector3.up * 0.25f, car.transform.position), 3);
	}
}
