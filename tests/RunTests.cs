/*
 * Exercises the player's drag steering, traffic spawning and avoidance, obstacle placement,
 * score-based speed, and the older car script, each test from a fresh `World.Load`. Mouse input is
 * faked through `Input.SetMouse`, and time advances in 60 Hz frames via `World.Run`, so every
 * assertion reads state after a whole number of frames. `PathLength` and `OlderCar` support
 * individual tests.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Steering, traffic, obstacles and the older car script.</summary>
public class RunTests {
	/// <summary>
	/// Holds the button and moves the mouse `pixelsPerFrame` to the right each frame, running one
	/// frame per step.
	/// </summary>
	static void Drag(float pixelsPerFrame, int frames) {
		for(int i = 0; i < frames; i++) {
			Input.SetMouse(true, Input.mousePosition + new Vector3(pixelsPerFrame, 0, 0));
			World.Run(World.Frame);
		}
	}

	/// <summary>
	/// `DeltaAngle` maps a local yaw of 0..360 onto -180..180, so a left tilt stored as 350 reads
	/// as -10.
	/// </summary>
	static float Yaw(Transform t) => Mathf.DeltaAngle(0, t.localEulerAngles.y);

	[Fact]
	public void ADragSteersClampedTiltsTheBodyAndTheRoadsEdgeStopsIt() {
		World.Load();
		World.StartRun();
		CarContrllerTwo p = World.Player;
		Transform body = p.transform.Find("Car");
		World.Run(0.5f);
		// The press at (400,300) anchors the drag, and one frame passes before `x` is measured
		// from it.
		Input.SetMouse(true, new Vector3(400, 300, 0));
		World.Run(World.Frame);
		float x = p.transform.position.x;
		// 10 frames of 6 px is 60 px, which the later assertion expects as 1 unit of sideways
		// travel.
		Drag(6, 10);
		Assert.True(Yaw(body) > 5 && Yaw(body) <= 15);
		// A frame with no new movement before the position is measured.
		Drag(0, 1);
		Assert.Equal(1, p.transform.position.x - x, 2);
		// 600 more pixels would give about 10 more units at the first rate, but the total only
		// reaches 3, so each step is bounded.
		Drag(100, 6);
		Drag(0, 1);
		Assert.Equal(3, p.transform.position.x - x, 2);
		Input.SetMouse(false, Input.mousePosition);
		World.Run(1);
		Assert.Equal(0, Yaw(body), 0);
		// Pressing again without moving starts the next drag from the current mouse position.
		Input.SetMouse(true, Input.mousePosition);
		World.Run(World.Frame);
		Drag(-30, 30);
		Assert.True(Yaw(body) < -5 && Yaw(body) >= -15);
		x = p.transform.position.x;
		Input.SetMouse(true, Input.mousePosition);
		World.Run(World.Frame);
		// 6000 px to the right would carry the car far past the road if nothing stopped it; x must
		// end between 3.5 and 4.4.
		Drag(100, 60);
		Assert.InRange(p.transform.position.x, 3.5f, 4.4f);
		Input.SetMouse(false, Input.mousePosition);
		// With the button up, the car is nudged 0.3 beyond the edge, and after half a second it
		// must be back under 4.
		p.transform.position = p.transform.position + new Vector3(0.3f, 0, 0);
		World.Run(0.5f);
		Assert.True(p.transform.position.x < 4);
	}

	[Fact]
	public void TrafficSpawnsAheadSlowerThanThePlayerDrivesAndSteersAroundAnObstacle() {
		World.Load();
		World.StartRun(traffic: true);
		World.Run(0.2f);
		CarContrllerTwo p = World.Player;
		// Every child of the traffic manager is expected to carry a `CarContrllerTwo`.
		var cars = Enumerable.Range(0, World.Traffic.childCount).Select(i => World.Traffic.GetChild(i).GetComponent<CarContrllerTwo>()).ToList();
		Assert.Equal(4, cars.Count);
		// Each spawned car drives exactly 2 or 3 slower than the player.
		Assert.All(cars, c => Assert.Contains(p.speed - c.speed, new[] { 2f, 3f }));
		Assert.All(cars, c => Assert.InRange(c.initIndex, p.arrivedCheckPointIndex + 4, p.arrivedCheckPointIndex + 15));
		CarContrllerTwo car = cars[3];
		int reached = car.arrivedCheckPointIndex;
		// Shifting the car 1.5 to its right and moving the west wall 20 away leaves room on the
		// left, so the car is expected to pass the obstacle three waypoints ahead at x below 0.5
		// and still advance.
		car.transform.position = car.transform.position + car.transform.right * 1.5f;
		World.Named("Wall West").First().transform.position += new Vector3(-20, 0, 0);
		World.Obstacle(car.arrivedCheckPointIndex + 3);
		World.Run(1.2f);
		Assert.True(car.transform.position.x < 0.5f);
		Assert.True(car.arrivedCheckPointIndex > reached);
	}

	[Fact]
	public void SpawnsSkipObstaclesThenGoThreePastTheLastAndNoFurtherThanFifteenPastThePlayer() {
		World.Load();
		// With no random obstacles, only those placed on waypoints 6 to 9 exist when traffic
		// spawns.
		Scenes.obstacleManager.maxNumber = 0;
		World.Menu.OnStartButtonClick();
		for(int i = 6; i <= 9; i++) World.Obstacle(i);
		World.Run(World.Frame);
		// The obstacles are placed before the game's start button, so the spawns already see them.
		World.GameUI.OnStartButtonClick();
		World.Run(4 * World.Frame);
		var indexes = Enumerable.Range(0, World.Traffic.childCount).Select(i => World.Traffic.GetChild(i).GetComponent<CarContrllerTwo>().initIndex);
		// The first spawn lands at 10, just past the obstacles, and the next steps by 3. With the
		// player at waypoint 1, the cap is 16, so the fourth spawn repeats 16.
		Assert.Equal(new[] { 10, 13, 16, 16 }, indexes);
	}

	[Fact]
	public void SpeedStepsWithTheScoreAndSlowDownTakesTwo() {
		World.Load();
		World.StartRun();
		CarContrllerTwo p = World.Player;
		// Score thresholds and the speed each one yields; one frame after `slowDown` is set, the
		// speed is 2 lower.
		foreach(var (score, speed) in new[] { (30, 8), (100, 9), (300, 10), (600, 11), (900, 12), (1500, 13) }) {
			p.score = score;
			World.Run(World.Frame);
			Assert.Equal(speed, p.speed);
			p.slowDown = true;
			World.Run(World.Frame);
			Assert.Equal(speed - 2, p.speed);
			p.slowDown = false;
		}
	}

	/// <summary>
	/// Sums the straight segments from waypoint `from` forward to `to`, wrapping by the waypoint
	/// count; `from == to` gives 0.
	/// </summary>
	static float PathLength(int from, int to) {
		var w = World.Track.waypoints;
		float length = 0;
		for(int i = from; i % w.Count != to; i++)
			length += Vector3.Distance(w[i % w.Count].transform.position, w[(i + 1) % w.Count].transform.position);
		return length;
	}

	[Fact]
	public void ObstaclesGoOnePerWaypointAtLeast25ApartWithTheBackgroundsMaterial() {
		World.Load();
		World.StartRun(obstacles: true);
		World.Run(0.2f);
		Transform obstacles = Scenes.obstacleManager.transform;
		Assert.Equal(5, obstacles.childCount);
		var placed = Enumerable.Range(0, 5).Select(i => obstacles.GetChild(i)).ToList();
		var indexes = placed.Select(o => o.GetComponent<ObstacleRootDataContrller>().index).ToList();
		Assert.Equal(5, indexes.Distinct().Count());
		// Consecutive placements are at least 25 apart along the loop, not in a straight line.
		for(int i = 1; i < 5; i++) Assert.True(PathLength(indexes[i - 1], indexes[i]) >= 25);
		// Each obstacle's renderer uses the material from `useMaterial` picked by the current
		// background index.
		Assert.All(placed, o => Assert.Same(o.GetComponent<ObstacleContrller>().useMaterial[UIManager.Instance.UseBG], o.GetComponent<MeshRenderer>().material));
		Assert.All(indexes, i => Assert.True(World.Track.waypoints[i].isObstacleInit));
	}

	[Fact]
	public void TheFirstObstacleIsFiveToNineAheadAndEverySixthIsTheThirdKind() {
		World.Load();
		// Limits obstacles to waypoints where the player may also be placed.
		foreach(CheckPointContrller w in World.Track.waypoints) w.canInitObstacle = w.canInitPlayer;
		Scenes.obstacleManager.maxNumber = 7;
		World.StartRun(obstacles: true);
		World.Run(0.2f);
		Transform obstacles = Scenes.obstacleManager.transform;
		Assert.InRange(obstacles.GetChild(0).GetComponent<ObstacleRootDataContrller>().index - World.Player.arrivedCheckPointIndex, 5, 9);
		var kinds = Enumerable.Range(0, 7).Select(i => obstacles.GetChild(i).name).ToList();
		Assert.Equal("Barrier(Clone)", kinds[0]);
		// Of 7 obstacles, only the sixth (index 5) is a Roadblock, and the first is a Barrier.
		Assert.Equal(new[] { 5 }, Enumerable.Range(0, 7).Where(i => kinds[i] == "Roadblock(Clone)"));
	}

	/// <summary>
	/// Builds a car for the older script: a rigidbody with a 2x1x4 box collider raised by 0.5, and
	/// a "Car" body holding named marker children. One frame runs so the script starts before the
	/// car is returned.
	/// </summary>
	static CarContrller OlderCar(CarContrller.CarType type, Vector3 at, int initIndex = 0) {
		var g = new GameObject("Older car", typeof(Rigidbody), typeof(BoxCollider));
		g.transform.position = at;
		g.GetComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
		g.GetComponent<BoxCollider>().size = new Vector3(2, 1, 4);
		var body = new GameObject("Car", typeof(MeshRenderer));
		body.transform.SetParent(g.transform);
		foreach(var (name, x, z) in new[] { ("Forward", 0, 2.6f), ("Back", 0, -2.6f), ("Left", -1, 0), ("Right", 1, 0) })
			new GameObject(name).transform.SetParent(body.transform);
		body.transform.Find("Forward").localPosition = new Vector3(0, 0.5f, 2.6f);
		body.transform.Find("Left").localPosition = new Vector3(-1, 0.5f, 0);
		body.transform.Find("Right").localPosition = new Vector3(1, 0.5f, 0);
		var car = g.AddComponent<CarContrller>();
		car.carType = type;
		car.initIndex = initIndex;
		World.Run(World.Frame);
		return car;
	}

	[Fact]
	public void TheOlderScriptPlacesAPlayerOnWaypointZeroEasesItsHeadingAndPushesItOnADrag() {
		World.Load();
		CarContrller car = OlderCar(CarContrller.CarType.PLAYER, new Vector3(10, 0, 50));
		// The given position is ignored, and the player starts on waypoint 0 facing +z.
		Assert.Equal(World.Track.waypoints[0].transform.position, car.transform.position);
		Assert.True(car.transform.forward.z > 0.99f);
		Input.SetMouse(true, new Vector3(400, 300, 0));
		World.Run(World.Frame);
		Drag(2, 20);
		Assert.True(car.GetComponent<Rigidbody>().velocity.x > 0);
		Assert.True(Yaw(car.transform.Find("Car")) > 5 && Yaw(car.transform.Find("Car")) <= 30);
		Input.SetMouse(false, Input.mousePosition);
		car.transform.position = new Vector3(0, 0, 90.5f);
		// From z 90.5, the script is waited on until it heads toward +x. One frame later the
		// heading is only partly turned, and a second later it is fully turned.
		World.RunUntil(() => car.moveDirection.x > 0, 2);
		World.Run(World.Frame);
		Assert.InRange(car.transform.forward.x, 0.05f, 0.9f);
		World.Run(1);
		Assert.True(car.transform.forward.x > 0.99f);
	}

	[Fact]
	public void TheOlderScriptsAICarTakesTheRoomierSideAWallEndsThePushAnObstacleRemovesIt() {
		World.Load();
		World.Obstacle(21);
		World.Named("Wall West").First().transform.position += new Vector3(-20, 0, 0);
		// The car starts at x 1.5, ahead of the obstacle at waypoint 21 with the west wall moved
		// away, and is expected to move left.
		CarContrller car = OlderCar(CarContrller.CarType.AI, new Vector3(1.5f, 0.25f, 54), 18);
		var rigid = car.GetComponent<Rigidbody>();
		World.Run(0.2f);
		Assert.True(rigid.velocity.x < 0);
		// A Wall-tagged collider at the car freezes the velocity it had, which then stays
		// unchanged for 0.2 s.
		var wall = new GameObject("Wall", typeof(BoxCollider)) { tag = "Wall" };
		wall.transform.position = car.transform.position;
		World.Run(World.Frame);
		Vector3 pushed = rigid.velocity;
		World.Run(0.2f);
		Assert.Equal(pushed, rigid.velocity);
		var block = new GameObject("Block", typeof(BoxCollider)) { tag = "Obstacle" };
		block.transform.position = car.transform.position;
		World.Run(World.Frame);
		// Hitting an Obstacle-tagged collider hides the body at once and destroys the car between
		// 0.45 and 0.55 s.
		Assert.False(car.transform.Find("Car").GetComponent<MeshRenderer>().enabled);
		World.Run(0.45f);
		Assert.True(car != null);
		World.Run(0.1f);
		Assert.True(car == null);
	}
}
