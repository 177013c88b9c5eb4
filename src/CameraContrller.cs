/*
 * Chase camera for the "Player"-tagged object that works only while the game state is GAME. Each
 * frame it eases toward a point above and behind the player. It also eases its look point toward a
 * spot two units along the direction that CarContrllerTwo.ReturnMoveDirection returns. SetPosition
 * snaps both at once, so smoothing restarts from the player rather than from an old look point.
 */
using UnityEngine;

public class CameraContrller : MonoBehaviour
{
    private Vector3 targetPosition;
    private Vector3 actualPosition;
    private Transform player;

    public float distanceAway = 15f;
    public float distanceUp = 17f;
    public float smooth = 3f;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void LateUpdate()
    {
        if(GameStatusManager.Instance.gamestate== GameStatusManager.GameState.GAME)
        {
            //设置相机的期望位置（玩家位置+高度-玩家面向方向*远近）
            targetPosition = player.position + Vector3.up * distanceUp - player.forward * distanceAway;
            // Lerp by deltaTime * smooth closes a fraction of the remaining gap each frame. At 60
            // fps with smooth 3 that is 5%, so the camera trails and then catches up.
            transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * smooth);
            Vector3 effectPosition = player.position + player.GetComponent<CarContrllerTwo>().ReturnMoveDirection() * 2f;
            // The look point is smoothed separately from the position, so a change of heading
            // swings the view gradually instead of jerking it.
            actualPosition = Vector3.Lerp(actualPosition, effectPosition, Time.deltaTime * smooth);
            transform.LookAt(actualPosition);
        }
    }

    //设置摄像机位置
    public void SetPosition()
    {
        transform.position = player.position + Vector3.up * distanceUp - player.forward * distanceAway;
        transform.LookAt(player.position);
        actualPosition = player.position;
    }
}
