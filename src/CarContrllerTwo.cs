/*
 * Drives one car, player or AI, along the loop of waypoints in AIWaypointsContainer. Each frame in
 * GAME state it checks whether the target waypoint has been passed, sets speed, eases rotation
 * toward the current waypoint, turns gravity along the car's down axis and moves the rigidbody
 * forward. The player adds sideways movement from mouse drags, while AI cars box-cast ahead for
 * obstacles and swerve to the freer side, and both are pushed back off walls. Init must run before
 * movement, because it sets the waypoint indices Update reads. Outside GAME the wheels are braked
 * and velocity is zeroed.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class CarContrllerTwo : MonoBehaviour {

	public enum CarType {
		AI,
		PLAYER
	}

	public CarType carType;
	/// <summary>
	/// The axis and sign that decide when the target waypoint is passed; it is taken from that
	/// waypoint's tag.
	/// </summary>
	public enum CheckWay {//推断方向 
		X,
		Z,
		OPPOSITEX,
		OPPOSITEZ
	}
	private CheckWay checkWay;
	private AIWaypointsContainer aiWayPoints;
	public MeshRenderer CarBody;      //用于显示无敌效果 
	public Material[] CarBodyMaterialList;
	/// <summary>
	/// Index of the last waypoint passed; rotation, direction and revival all read it, and
	/// targetCheckPointIndex is the one after it.
	/// </summary>
	public int arrivedCheckPointIndex;
	public int targetCheckPointIndex;
	public WheelCollider LBWheelCoillider;
	public WheelCollider LFWheelCoillider;
	public WheelCollider RFWheelCoillider;
	public WheelCollider RBWheelCoillider;
	public GameObject hitParticle;
	public ParticleSystem LFParticle;
	public ParticleSystem RFParticle;
	public float speed;
	private Rigidbody rigid;
	private float smoothToRotate;

	private Transform car;//为了更好的更具物理来模拟车 我们要把车模型独立拿出来 ：左右换道得时候车会转动 
	private Transform LeftForward;
	private Transform LeftBack;
	private Transform RightForward;
	private Transform RightBack;
	private Transform forward;
	private Transform back;
	private Transform left;
	private Transform right;
	/// <summary>
	/// True when a corner ray on that side hits something not tagged Road.
	/// </summary>
	private bool onLeftBoard;
	private bool onRightBoard;
	private bool onWall;

	public int initIndex;
	[HideInInspector]
	public bool isInit;

	public bool slowDown;//道具燃油减速

	public bool isInvincible;
	private AudioSource invincibleAudio;
	/// <summary>
	/// Seconds since Invincible was called; drives the blink timing.
	/// </summary>
	private float calTime;
	private Coroutine endInvincible;

	/// <summary>
	/// Distance the player has driven in total; it sets the speed tier.
	/// </summary>
	public float score;
	private Vector3 lastPosition;

	/// <summary>
	/// Scales the horizontal mouse movement in pixels into sideways speed.
	/// </summary>
	public float moveXPower;
	private bool isMoveX;
	private Vector3 pressedPos;
	private Vector3 actualPos;

	public int revivalNumber;

	[HideInInspector]
	public bool isHitObstacle;


	private CarContrllerTwo player;
	private bool isObstacleFront;
	/// <summary>
	/// Once a swerve side is chosen, this locks AIAngle until the obstacle is no longer ahead.
	/// </summary>
	private bool decideDirection;
	private float AIAngle;



	void Start () {
		rigid = GetComponent<Rigidbody>();

		isInvincible = false;

		car = transform.Find("Car");
		LeftForward = transform.Find("LeftForward");
		LeftBack = transform.Find("LeftBack");
		RightForward = transform.Find("RightForward");
		RightBack = transform.Find("RightBack");

		aiWayPoints = GameObject.FindGameObjectWithTag("CheckPointManager").GetComponent<AIWaypointsContainer>();

		left = transform.Find("Left");
		right = transform.Find("Right");

		if(carType == CarType.AI) {
			player = GameObject.FindGameObjectWithTag("Player").GetComponent<CarContrllerTwo>();
			forward = transform.Find("Forward");
			back = transform.Find("Back");

			// AI cars place themselves here; GameStatusManager calls Init for the player.
			Init(initIndex);
			isHitObstacle = false;
		}
		if(carType == CarType.PLAYER) {

			invincibleAudio = GetComponent<AudioSource>();

		}
	}

	void Update () {
		
		if(GameStatusManager.Instance.gamestate == GameStatusManager.GameState.GAME) {

			CheckPosition();

			CheckSpeed();

			if(carType == CarType.PLAYER && isInvincible) {
				InvincibleShow();
			}

			//角度随动 
			transform.rotation = Quaternion.Lerp(transform.rotation,aiWayPoints.waypoints[arrivedCheckPointIndex].transform.rotation,Time.deltaTime * smoothToRotate);
			// Snaps instead of easing when the car is 30 degrees or more off the waypoint heading,
			// as at a sharp turn.
			if(Vector3.Angle(transform.forward,aiWayPoints.waypoints[arrivedCheckPointIndex].transform.forward) >= 30) {
				transform.rotation = aiWayPoints.waypoints[arrivedCheckPointIndex].transform.rotation;
			}

			// Physics.gravity is global, so each car overwrites it every frame and the last car
			// updated sets it for all.
			Physics.gravity = -transform.up * Physics.gravity.magnitude;//我们要始终让重力方向垂直于地面 硬性干扰 本来应该始终垂直于模型的 但是会出轨道！我们要让轨道很有秩序 
			
			RaycastHit LForward,RForward,LBack,RBack;

			bool isLForward = Physics.Raycast(LeftForward.position,-LeftForward.up,out LForward,Mathf.Infinity);
			bool isRForward = Physics.Raycast(RightForward.position,-RightForward.up,out RForward,Mathf.Infinity);
			bool isLBack = Physics.Raycast(LeftBack.position,-LeftBack.up,out LBack,Mathf.Infinity);
			bool isRBack = Physics.Raycast(RightBack.position,-RightBack.up,out RBack,Mathf.Infinity);

			// The flag is updated only when both rays hit; a miss keeps the previous value.
			if(isLForward && isLBack) {
				if(LForward.collider.CompareTag("Road") && LBack.collider.CompareTag("Road")) {
					onLeftBoard = false;
				}else {
					onLeftBoard = true;
				}
			}
			if(isRForward && isRBack) {
				if(RForward.collider.CompareTag("Road") && RBack.collider.CompareTag("Road")) {
					onRightBoard = false;
				}else {
					onRightBoard = true;
				}
			}

			rigid.MovePosition (transform.position + transform.forward * speed * Time.deltaTime);
			// Adds 2 units per second of downward velocity every frame.
			rigid.velocity = rigid.velocity - transform.up * 2;//车子下落有点慢 手动加速 

			if(carType == CarType.PLAYER) {
				float XPosition = SetXPosition();
				RotateWhenXMove(XPosition);
				// Moves sideways only while the button is held, only toward a side whose board
				// flag is clear, and at no more than 20 units per second.
				if(isMoveX && XPosition != 0 && !onWall) {
					if((!onLeftBoard && XPosition < 0) || (!onRightBoard && XPosition > 0)) {
						XPosition = Mathf.Clamp(XPosition,-20,20);
						rigid.MovePosition(transform.position + transform.forward * speed * Time.deltaTime + transform.right * XPosition * Time.deltaTime);
					}
				}
			}

			if(carType == CarType.AI) {
				DetectHitAndRect();
				RotateWhenXMove(AIAngle);
				if(isObstacleFront && decideDirection)
					rigid.MovePosition(transform.position + transform.forward * speed * Time.deltaTime + transform.right * AIAngle * 8 * Time.deltaTime);
				else 
					decideDirection = false;
			}

			// onWall is set by collisions and cleared only here, once neither board flag is set;
			// meanwhile the car is pushed inward at 2 units per second.
			if(onWall) {
				if(carType == CarType.AI)
					AIAngle = 0;
				if(onRightBoard) {
					rigid.MovePosition(transform.position + transform.forward * speed * Time.deltaTime - transform.right * 2 * Time.deltaTime);
				}
				if(onLeftBoard) {
					rigid.MovePosition(transform.position + transform.forward * speed * Time.deltaTime + transform.right * 2 * Time.deltaTime);
				}
				if(!onLeftBoard && !onRightBoard) {
					onWall = false;
				}
			}
		}else {
			LFWheelCoillider.brakeTorque = 10000;
			RFWheelCoillider.brakeTorque = 10000;
			LBWheelCoillider.brakeTorque = 10000;
			RBWheelCoillider.brakeTorque = 10000;
			if(carType == CarType.PLAYER) {
				RFParticle.Stop();
				LFParticle.Stop();
			}
			rigid.velocity = Vector3.zero;
		}
	}



	//初始化
	public void Init(int index,bool isNewGame = true,bool isRevival = false) {

		// Player spawns step forward, wrapping, to a waypoint marked canInitPlayer; revival keeps
		// the given index.
		int initIndex = index;
		if(carType == CarType.PLAYER && !isRevival) {//玩家出生在平直上
			while(!aiWayPoints.waypoints[initIndex].canInitPlayer) {
				initIndex++;
				initIndex %= aiWayPoints.waypoints.Count;
			}
		}
		// The start waypoint's tag sets the axis for the pass test toward the next one.
		targetCheckPointIndex = initIndex;
		SetPlayerMoveDirection();

		// arrivedCheckPointIndex now equals the start index, because SetPlayerMoveDirection just
		// copied it there.
		transform.position = aiWayPoints.waypoints[arrivedCheckPointIndex].transform.position + aiWayPoints.waypoints[arrivedCheckPointIndex].transform.up * 0.25f;//保证车子刚开始高度在平面之上 
		transform.rotation = aiWayPoints.waypoints[arrivedCheckPointIndex].transform.rotation;


		if(carType == CarType.PLAYER) {

			// New games reset score and set 3 revivals; Revival passes false, so both carry over.
			if(isNewGame) {
				score = 0;
				revivalNumber = 3;
			}
			lastPosition = transform.position;

			Camera.main.gameObject.GetComponent<CameraContrller>().SetPosition();

			isInit = true;
		}
	}

	private void GetNextCheckPointIndex() {
		// Example: with 10 waypoints, index 9 wraps to 0.
		targetCheckPointIndex = (arrivedCheckPointIndex + 1) % aiWayPoints.waypoints.Count;
	}

	private void SetPlayerMoveDirection() {
		// Reads the tag of the waypoint being reached and then advances both indices; an unknown
		// tag keeps the previous checkWay.
		switch(aiWayPoints.waypoints[targetCheckPointIndex].gameObject.tag) {
		case "CheckWayX":
			checkWay = CheckWay.X;
			break;
		case "CheckWayZ":
			checkWay = CheckWay.Z;
			break;
		case "CheckWayOppositeX":
			checkWay = CheckWay.OPPOSITEX;
			break;
		case "CheckWayOppositeZ":
			checkWay = CheckWay.OPPOSITEZ;
			break;
		default:
			Debug.LogWarning("CheckPoint Stype Do Not Set");
			break;
		}
		arrivedCheckPointIndex = targetCheckPointIndex;
		GetNextCheckPointIndex();
	}

	private void CheckPosition() {
		// X and Z count as passed at or beyond the target coordinate, and the opposite ways at or
		// below it; at most one waypoint advances per frame.
		switch(checkWay) {//不一定对数字进行胜负运算 要进行真实大小运算 代码中根据游戏逻辑谨慎 
		case CheckWay.X :
			if(transform.position.x >= aiWayPoints.waypoints[targetCheckPointIndex].transform.position.x) {
				SetPlayerMoveDirection();
			}
			break;
		case CheckWay.Z :
			if(transform.position.z >= aiWayPoints.waypoints[targetCheckPointIndex].transform.position.z) {
				SetPlayerMoveDirection();
			}
			break;
		case CheckWay.OPPOSITEX :
			if(transform.position.x <= aiWayPoints.waypoints[targetCheckPointIndex].transform.position.x) {
				SetPlayerMoveDirection();
			}
			break;
		case CheckWay.OPPOSITEZ :
			if(transform.position.z <= aiWayPoints.waypoints[targetCheckPointIndex].transform.position.z) {
				SetPlayerMoveDirection();
			}
			break;
		default:
			Debug.LogWarning("CheckPoint Stype Error!"); 
			break;
		}
	}

	void OnCollisionEnter(Collision collision) {
		// Collisions only set the flag; Update clears it.
		if(collision.gameObject.CompareTag("Wall")) {
			onWall = true;
		}
	} 
	void OnCollisionStay(Collision collision) {
		if(collision.gameObject.CompareTag("Wall")) {
			onWall = true;
		}
	}

	private float SetXPosition() {
		float res = 0;
		// Returns the horizontal mouse movement since last frame times moveXPower, e.g. 12 pixels
		// at 0.5 gives 6, and pressedPos moves each frame so movement does not add up.
		if(Input.GetMouseButtonDown(0)) {
			pressedPos = Input.mousePosition;
			actualPos = pressedPos;
			isMoveX = true;
		}
		if(Input.GetMouseButton(0)) {
			actualPos = Input.mousePosition;
			res = actualPos.x - pressedPos.x;
			res *= moveXPower;
			pressedPos = actualPos;
		}
		if(Input.GetMouseButtonUp(0)) {
			// Release returns 0 and ends sideways movement.
			isMoveX = false;
			res = 0;
		}

		return res;
	}

	private void RotateWhenXMove(float angle) {
		Vector3 desVector;
		if (angle > 0) {
			// Tilts 15 degrees from straight toward the steering side, so repeated calls do not add
			// up.
			car.DOLocalRotate(Vector3.zero, 0.1f);
			desVector = Vector3.zero;
			desVector.y += 15;
			car.DOLocalRotate (desVector, 0.2f);
		}
		if (angle == 0) {
			// Eases back to straight only when the body is turned.
			if(car.localEulerAngles.y != 0)
				car.DOLocalRotate (Vector3.zero, 0.2f);
		}
		if (angle < 0) {
			car.DOLocalRotate(Vector3.zero, 0.1f);
			desVector = Vector3.zero;
			desVector.y -= 15;
			car.DOLocalRotate (desVector, 0.2f);
		}
	}

	private void CheckSpeed() {

		if(carType == CarType.PLAYER) {
			score += Vector3.Distance(lastPosition,transform.position);
			lastPosition = transform.position;

			// Example: score 600 gives 11, or 9 while slowDown is set.
			if(score <= 50)
				speed = 8; //StartSpeed 
			if(score > 50 && score <= 200)
				speed = 9;
			if(score > 200 && score <= 500)
				speed = 10;
			if(score > 500 && score <= 800)
				speed = 11;
			if(score > 800 && score <= 1000)
				speed = 12;
			if(score > 1000)
				speed = 13;

			if(slowDown) {
				speed -= 2.0f;
			}
		}
		// Faster cars turn toward the waypoint heading faster; AI cars keep the speed given at
		// spawn.
		smoothToRotate = speed * 1;
	}

	/*AIUpdate*/

	private void DetectHitAndRect() {
		RaycastHit obstacle;
		// A box of half-size 0.5 is cast up to 9 units ahead; a hit on anything not tagged
		// Obstacle leaves the flags unchanged.
		if (Physics.BoxCast (forward.position, new Vector3 (0.5f, 0.5f, 0.5f), forward.forward, out obstacle, Quaternion.identity, 9)) {
			if(obstacle.collider.CompareTag("Obstacle")) {
				isObstacleFront = true;
				RaycastHit leftHit;
				// A side whose ray finds nothing within 10 counts as 10 free.
				if(!Physics.Raycast(left.position,-left.right,out leftHit,10)) leftHit.distance = 10;
				RaycastHit rightHit;
				if(!Physics.Raycast(right.position,right.right,out rightHit,10)) rightHit.distance = 10;
				// AIAngle -1 moves along -right, toward the freer left side; a tie picks right.
				if(leftHit.distance > rightHit.distance && !decideDirection) {
					decideDirection = true;
					AIAngle = - 1;
				}
				if(leftHit.distance <= rightHit.distance && !decideDirection) {
					decideDirection = true;
					AIAngle = 1;
				}
			}
		}else {
			isObstacleFront = false;
			AIAngle = 0;
		}
	}


	/*Invincible*/
	public void Invincible() {
		calTime = 0;
		isInvincible = true;
		invincibleAudio.Play();
		// Every call starts the 8 second timer afresh, dropping the one still running.
		if(endInvincible != null) StopCoroutine(endInvincible);
		endInvincible = StartCoroutine(EndInvincible());
	}

	IEnumerator EndInvincible() {
		// After 8 seconds the body returns to the first material.
		yield return new WaitForSeconds(8);
		isInvincible = false;
		invincibleAudio.Stop();
		CarBody.material = CarBodyMaterialList[0];
	}

	private void InvincibleShow() {
		calTime += Time.deltaTime;
		// The body shows the second material for the first 5 seconds and then blinks every 0.3 s;
		// e.g. 5.8 % 0.6 = 0.4 shows the normal material.
		if(calTime < 5) {
			CarBody.material = CarBodyMaterialList[1];
			return;
		}
		if(calTime % 0.6f > 0.3f) {
			CarBody.material = CarBodyMaterialList[0];
		}else {
			CarBody.material = CarBodyMaterialList[1];
		}
	}

	public void Revival() {
		// Respawns at the last waypoint passed, skipping the canInitPlayer search and keeping the
		// score, then grants 8 seconds of invincibility.
		Init(arrivedCheckPointIndex,false,true);
		revivalNumber--;
		Invincible();
	}

	public Vector3 ReturnMoveDirection() {
		return aiWayPoints.waypoints[arrivedCheckPointIndex].transform.forward;
	}

	private void OnDestroy() {
		// GameOver sets GAMEOVER before clearing AI cars, so that clear spawns no particles.
		if(carType == CarType.AI && !isHitObstacle && GameStatusManager.Instance.gamestate == GameStatusManager.GameState.GAME) {
			Instantiate(hitParticle,transform.position,Quaternion.identity);
		}
	}
}
