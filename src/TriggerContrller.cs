/*
 * Combo counter on a trigger under the player. Each AI car entering is destroyed, the combo grows,
 * and the player's score gains combo × 100. Every fifth hit makes the player invincible. The combo
 * falls to 0 after more than 5 seconds without a hit, or when ResetCombo is called.
 */
using UnityEngine;

public class TriggerContrller : MonoBehaviour
{
    private int combo;
    private CarContrllerTwo player;
    private float time;
    private bool countTime;//控制是否开始计时
    void Start()
    {
        player = transform.parent.GetComponent<CarContrllerTwo>();
    }

    // Update is called once per frame
    void Update()
    {
        if (countTime)
        {
            time += Time.deltaTime;
            if (time > 5f)//如果5秒内没有触发，则取消combo计数
            {
                countTime = false;
                combo = 0;
                time = 0f;
            }
        }
        else
        {
            // The timer stays at zero while no combo is running.
            time = 0f;
        }
    }

    //碰撞触发器，每次触发消灭AI并计数1次，combo越高加分越多，每5次combo使玩家进入无敌状态
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("AI"))
        {
                Destroy(other.gameObject);
                combo += 1;
                time = 0f;
                countTime = true;
                // Hits 1, 2 and 3 in one streak add 100, 200 and 300, for 600 in total.
                player.score += combo*100;
                // Invincibility comes at combo 5, 10, 15 and so on.
                if (combo % 5 == 0)
                    player.Invincible();
        }
    }

    public void ResetCombo()
    {
        combo = 0;
    }

    public int  ReturnCombo()
    {
        return combo;
    }
}
