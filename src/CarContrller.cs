/*
 * Steers a player or AI car along a looping chain of waypoints, taken from the
 * AIWaypointsContainer found by tag. The heading is the vector from one waypoint to the next.
 * CheckPosition tests one axis of the car's position against the waypoint being approached, and
 * once it is crossed, SetPlayerMoveDirection advances both indices and yields the next heading.
 * FixedUpdate eases the real facing toward that heading and pushes the car sideways: from mouse
 * drags for the player, or from a chosen avoidance side for AI. isInited gates all of this until
 * an Init overload has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


//小车控制
public class CarContrller : MonoBehaviour
{
    public enum CarType
    {
        AI,
        PLAYER
    }
    public CarType carType;

    /// <summary>
    /// Crossing test for the waypoint being approached. X and Z fire once that coordinate reaches
    /// or exceeds the waypoint's; the OPPOSITE values fire once it reaches or falls below it.
    /// </summary>
    public enum CheckWay
    {
        X,
        Z,
        OPPOSITEX,
        OPPOSITEZ
    }
    /// <summary>
    /// Starts at the enum default X until the first SetPlayerMoveDirection call reads a waypoint
    /// tag.
    /// </summary>
    private CheckWay checkWay;

    private AIWaypointsContainer aiWayPoints;
    private Rigidbody rigid;
    private Transform car;

    [HideInInspector]
    public Vector3 moveDirection;
    [HideInInspector]
    public Vector3 actualDirection;
    public int moveSpeed=5;

    /// <summary>
    /// After each SetPlayerMoveDirection call this holds the waypoint being driven toward, not one
    /// already passed; targetCheckPointIndex is the one after it.
    /// </summary>
    public int arrivedCheckPointIndex;
    public int targetCheckPointIndex;
    public int smoothToRotate = 10;

    private bool isInited;
    public  int moveXPower = 5;
    private bool isMoveX;
    /// <summary>
    /// Signed sideways force factor. For the player it is the per-frame drag in pixels times
    /// translateSpeed; for AI avoidance it is -1 or 1. It is zeroed on release and on wall contact.
    /// </summary>
    private float angle;
    private Vector3 pressedPos;
    private Vector3 actualPos;
    private float translateSpeed = 20f;

    private Transform forward,back,left,right;

    public int initIndex;
    private bool isObstacleFront;
    private bool decideDirection;

    void Start()
    {
        rigid = GetComponent<Rigidbody>();
        car = transform.Find("Car");
        isInited = false;
        aiWayPoints = GameObject.FindGameObjectWithTag("CheckPointManager").GetComponent<AIWaypointsContainer>();
        isObstacleFront = false;
        
        // Only AI cars look up the four probe children, because DetectHitAndRect, which is the
        // only reader, runs only for AI.
        if(carType == CarType.AI)
        {
            forward = car.Find("Forward");
            back = car.Find("Back");
            left = car.Find("Left");
            right = car.Find("Right");
        }
        // The player starts placed on waypoint 0. An AI car keeps its spawned position and starts
        // counting from initIndex.
        if (carType == CarType.PLAYER)
            Init();
        if (carType == CarType.AI)
            Init(initIndex);
    }

    void Update()
    {
        if(isInited)
        {
            CheckPosition();
            if(carType== CarType.PLAYER)
                SetXPosition();
            if (carType == CarType.AI)
                DetectHitAndRect();
        }
    }

    private void FixedUpdate()
    {
        if(isInited)
        {
            // Blending the facing toward the target heading, instead of assigning it, keeps turns
            // gradual. LookRotation ignores the vector's length, so the unnormalized blend still
            // gives a facing.
            actualDirection = Vector3.Lerp(actualDirection, moveDirection, Time.deltaTime * smoothToRotate);
            transform.rotation = Quaternion.LookRotation(actualDirection);
            // With no drag and no side force, the body model is eased back to straight.
            if (!isMoveX && angle == 0)
                car.DOLocalRotate(Vector3.zero, 0.2f);
            if (isMoveX&&carType== CarType.PLAYER)
            {
                // Force along local right scales with angle. A 3-pixel rightward drag gives angle
                // 60 and a force of 60 * 5 = 300.
                rigid.AddForce(transform.right * angle * moveXPower);
                RotateWhenXMove();
            } 

            // AI avoidance keeps pushing with angle ±1 while an obstacle stays ahead. Once it is
            // gone, decideDirection is cleared so the next obstacle picks a side afresh.
            if(isObstacleFront&&decideDirection)
            {
                rigid.AddForce(transform.right * angle * moveXPower);
            }
            else
            {
                decideDirection = false;
            }
        }
        
    }

    //初始化游戏开始时小车的位置
    public void Init()
    {
        // GetNextCheckPointIndex must run before SetPlayerMoveDirection, which reads
        // targetCheckPointIndex. Here it sets target 1, so the first heading runs from waypoint 0
        // to waypoint 1.
        arrivedCheckPointIndex = 0;
        GetNextCheckPointIndex();
        //初始玩家位置
        Vector3 targetPos = aiWayPoints.waypoints[arrivedCheckPointIndex].transform.position;
        transform.position = targetPos;
        //设置玩家朝向位置
        moveDirection = SetPlayerMoveDirection();
        //设置玩家实际朝向，为了更平滑地过渡移动朝向，避免用直接设置玩家朝向的rotation带来转圈。
        actualDirection = moveDirection;
        //开始设置
        isInited = true;
    }

    /// <summary>
    /// Same setup as Init() from a given waypoint index, but the car is not moved.
    /// </summary>
    public void Init(int index)
    {
        arrivedCheckPointIndex = index;
        GetNextCheckPointIndex();
        moveDirection = SetPlayerMoveDirection();
        //设置玩家实际朝向，为了更平滑地过渡移动朝向，避免用直接设置玩家朝向的rotation带来转圈。
        actualDirection = moveDirection;
        isInited = true;
    }

    //检查自身位置
    private void CheckPosition()
    {
        // When the car crosses the waypoint it is heading to, the heading is renewed and the
        // indices advance, so the next frame tests the following waypoint. For example, with X and
        // a waypoint at x = 10, a car at x 9.8 keeps its heading and a car at x 10.1 turns.
        switch (checkWay)
        {
            case CheckWay.X:
                if (transform.position.x >= aiWayPoints.waypoints[arrivedCheckPointIndex].transform.position.x)
                {
                    //如果玩家的朝向坐标值大于检测点的坐标值，则设置玩家朝向
                    moveDirection = SetPlayerMoveDirection();
                }
                break;
            case CheckWay.Z:
                if (transform.position.z >= aiWayPoints.waypoints[arrivedCheckPointIndex].transform.position.z)
                {
                    //如果玩家的朝向坐标值大于检测点的坐标值则设置玩家朝向
                    moveDirection = SetPlayerMoveDirection();
                }
                break;
            case CheckWay.OPPOSITEX:
                if (transform.position.x <= aiWayPoints.waypoints[arrivedCheckPointIndex].transform.position.x)
                {
                    //如果玩家的朝向坐标值小于检测点的坐标值则设置玩家朝向
                    moveDirection = SetPlayerMoveDirection();
                }
                break;
            case CheckWay.OPPOSITEZ:
                if (transform.position.z <= aiWayPoints.waypoints[arrivedCheckPointIndex].transform.position.z)
                {
                    //如果玩家的朝向坐标值小于检测点的坐标值则设置玩家朝向
                    moveDirection = SetPlayerMoveDirection();
                }
                break;
            default:
                Debug.LogWarning("CheckPoint Stype Error!");
                break;
        }
    }

    //设置朝向
    private Vector3 SetPlayerMoveDirection()
    {
        // The vector is taken before the indices move, so it spans the waypoint being reached to
        // the next one. It is not normalized.
        Vector3 returnDirection = aiWayPoints.waypoints[targetCheckPointIndex].transform.position - aiWayPoints.waypoints[arrivedCheckPointIndex].transform.position;

        //设置朝向的检测类型
        switch (aiWayPoints.waypoints[targetCheckPointIndex].gameObject.tag)
        {
            case ("CheckWayX"):
                checkWay = CheckWay.X;
                break;
            case ("CheckWayZ"):
                checkWay = CheckWay.Z;
                break;
            case ("CheckWayOppositeX"):
                checkWay = CheckWay.OPPOSITEX;
                break;
            case ("CheckWayOppositeZ"):
                checkWay = CheckWay.OPPOSITEZ;
                break;
            default:
                Debug.LogWarning("CheckPoint Stype Do Not Set");
                break;
        }
        arrivedCheckPointIndex = targetCheckPointIndex;
        GetNextCheckPointIndex();
        return returnDirection;
    }

    //如果到达最后一个检测点，则下一个为第一个检测点
    private void GetNextCheckPointIndex()
    {
        // Wraps to the start. With 8 waypoints, index 7 gives (7 + 1) % 8 = 0. The list must not
        // be empty.
        targetCheckPointIndex = (arrivedCheckPointIndex+1) % (aiWayPoints.waypoints.Count);
    }

    //设置X坐标移动
    private void SetXPosition()
    {
        if(Input.GetMouseButtonDown(0))
        {
            // A press records the start point and enables sideways force.
            pressedPos = Input.mousePosition;
            actualPos = pressedPos;
            isMoveX = true;
        }
        if(Input.GetMouseButton(0))
        {
            actualPos = Input.mousePosition;
            angle = actualPos.x - pressedPos.x;
            angle *= translateSpeed;
            // Resetting the reference each frame makes angle the movement since the last frame,
            // not since the press. Holding still gives 0, and a 4-pixel move gives 80.
            pressedPos = actualPos;
        }
        if(Input.GetMouseButtonUp(0))
        {
            isMoveX = false;
            angle = 0f;
        }
        
    }
    /// <summary>
    /// Tilts the body model 30 degrees from straight toward the drag side, so the tilt does not add
    /// up across frames.
    /// </summary>
    private void RotateWhenXMove()
    {
        Vector3 wantAngle;
        if(angle>0)
        {
            car.DOLocalRotate(Vector3.zero, 0.1f);
            wantAngle = Vector3.zero;
            wantAngle.y = wantAngle.y + 30f;
            car.DOLocalRotate(wantAngle, 0.2f);
        }
        // Holding still mid-drag gives angle 0, and the body is straightened only if it is turned.
        if(angle==0)
        {
            if(car.localEulerAngles.y!=0)
                car.DOLocalRotate(Vector3.zero, 0.2f);
        }
        if (angle < 0)
        {
            car.DOLocalRotate(Vector3.zero, 0.1f);
            wantAngle = Vector3.zero;
            wantAngle.y = wantAngle.y - 30f;
            car.DOLocalRotate(wantAngle, 0.2f);
        }
    }
    private void OnCollisionEnter(Collision collision)
    {
        // Walls zero the side force; the next drag frame recomputes it.
        if(collision.gameObject.CompareTag("Wall"))
        {
            angle = 0;
        }
        if(collision.gameObject.CompareTag("Obstacle"))
        {
            // Hitting an obstacle hides the body mesh at once and destroys the whole car half a
            // second later.
            car.GetComponent<MeshRenderer>().enabled = false;
            StartCoroutine(DelayDestroy());
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        if(collision.gameObject.CompareTag("Wall"))
        {
            angle = 0;
        }
    }

    IEnumerator DelayDestroy()
    {
        yield return new WaitForSeconds(0.5f);
        Destroy(gameObject);
    }

    //探测前方和左右
    private void DetectHitAndRect()
    {
        RaycastHit hitInfo;
        // A 2-unit cube (half-extents 1) is swept up to 9 units forward from the Forward probe. A
        // hit on anything not tagged Obstacle leaves isObstacleFront as it was.
        if (Physics.BoxCast(forward.position, new Vector3(1, 1, 1), forward.forward, out hitInfo, Quaternion.identity, 9f))
        {
            if (hitInfo.collider.CompareTag("Obstacle"))
            {
                isObstacleFront = true;
                // A ray that hits nothing counts that side as 10 free.
                if (!Physics.Raycast(left.position, -left.right, out RaycastHit leftHit,10f)) leftHit.distance = 10f;

                if (!Physics.Raycast(right.position, right.right, out RaycastHit rightHit, 10f)) rightHit.distance = 10f;
                // Steer toward the side with more room. Left 10 and right 4 gives angle -1, a push
                // to the left. Ties go right, and decideDirection locks the choice until the path
                // is clear.
                if (leftHit.distance>rightHit.distance&&!decideDirection)
                {
                    decideDirection = true;
                    angle = -1;
                }
                else if(leftHit.distance <= rightHit.distance && !decideDirection)
                {
                    decideDirection = true;
                    angle = 1;
                }
                    
            }
        }
        else
        {
            // Clearing this flag lets FixedUpdate reset decideDirection.
            isObstacleFront = false;
        }
    }
}
