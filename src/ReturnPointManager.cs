/*
 * Catch collider below or beside the track. AI cars touching it are flagged with isHitObstacle and
 * destroyed. If the player touches it during GAME, the player is revived and GAME resumes two
 * seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReturnPointManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    //玩家用于重生的碰撞体，检测碰撞进入的物体tags分为两个分支，当玩家碰撞时让玩家重生，当AI碰撞时则摧毁
    private void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.CompareTag("AI"))
        {
            collision.gameObject.GetComponent<CarContrllerTwo>().isHitObstacle = true;
            Destroy(collision.gameObject);
        }
        // The state check, with PAUSE set straight after, means repeated contacts during the
        // two-second wait do not revive again.
        if (collision.gameObject.CompareTag("Player")&&GameStatusManager.Instance.gamestate== GameStatusManager.GameState.GAME)
        {
            GameStatusManager.Instance.gamestate = GameStatusManager.GameState.PAUSE;
            collision.gameObject.GetComponent<CarContrllerTwo>().Revival();
            StartCoroutine(DelayTurnState());
        }
    }
    IEnumerator DelayTurnState()
    {
        yield return new WaitForSeconds(2f);
        GameStatusManager.Instance.gamestate = GameStatusManager.GameState.GAME;
    }
}
