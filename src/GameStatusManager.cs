/*
 * Scene-wide singleton holding the game state that car and spawn scripts check every frame.
 * StartGame clears AI cars, places the player at waypoint 0 and shows the game UI in PAUSE, so
 * nothing moves until the state becomes GAME. Escape during game, pause or game over closes the
 * banner and returns to the menu.
 */
using UnityEngine;
using System;

public class GameStatusManager : MonoBehaviour {

	public static GameStatusManager Instance;

	public enum GameState {
		MENU,
		GAME,
		PAUSE,
		GAMEOVER
	}
	
	public GameState gamestate = GameState.MENU;

	public AIManager aiManager;
	[HideInInspector]
	public bool isNewGame;
	[HideInInspector]
	public bool isRevival;

	private CarContrllerTwo playerCar;
	private AIWaypointsContainer aiWayPoints;

	void Awake() {
		// Set in Awake so other scripts can use it from their Start.
		Instance = this;
	}
    void Start() {
		playerCar = GameObject.FindGameObjectWithTag("Player").GetComponent<CarContrllerTwo>();
		aiWayPoints = GameObject.FindGameObjectWithTag("CheckPointManager").GetComponent<AIWaypointsContainer>();
		gamestate = GameState.MENU;
		UIManager.Instance.SetMenuUI ();
    }
	
	void Update () {
		if(gamestate == GameState.GAME || gamestate == GameState.GAMEOVER || gamestate == GameState.PAUSE) {
			if(Input.GetKeyDown(KeyCode.Escape)) {
                SDK_Manager.instance.CloseBanner();

                UIManager.Instance.SetMenuUI();

			}
		}
	}
    
	public void StartGame() {
        SDK_Manager.instance.ShowBanner();
		// Clearing isInit stops AI and obstacle spawning until Init sets it again.
		playerCar.isInit = false;
		aiManager.DeleChilds();
		int index = UnityEngine.Random.Range(0,aiWayPoints.waypoints.Count - 1);
        playerCar.Init (0);
		gamestate = GameState.PAUSE;
		UIManager.Instance.SetGameUI();
	}

	public void GameOver() {
		// The state is set before the AI cars are destroyed, so their OnDestroy sees GAMEOVER.
		gamestate = GameState.GAMEOVER;
		aiManager.DeleChilds();
		isRevival = false;
	}
}
