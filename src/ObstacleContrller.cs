/*
 * Track obstacle that takes its material from useMaterial at UIManager.UseBG. When the player
 * enters its trigger and is not invincible, it vibrates the device, pauses the game and opens the
 * game-over UI. An AI car entering it is flagged and destroyed on a random roll.
 */
using UnityEngine;

public class ObstacleContrller : MonoBehaviour
{
    private CarContrllerTwo player;

    public Material[] useMaterial;
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<CarContrllerTwo>();
        GetComponent<MeshRenderer>().material = useMaterial[UIManager.Instance.UseBG];
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    //玩家撞到障碍物，则进入游戏结束程序
    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Player")&&!player.isInvincible)
        {
            Handheld.Vibrate();
            GameStatusManager.Instance.gamestate = GameStatusManager.GameState.PAUSE;
            UIManager.Instance.SetGameOverUI();
        }
        if (other.CompareTag("AI"))
        {
            // Random.Range with ints excludes the upper bound, so roll is 1 to 99. Values 61 to 99
            // destroy the car, which is 39 chances in 99.
            int roll = Random.Range(1, 100);
            if (roll > 60)
            {
                other.GetComponent<CarContrllerTwo>().isHitObstacle = true;
                Destroy(other.gameObject);
            }
        }
            
    }
}
