using UnityEngine;

public class LRTriggerContrller : MonoBehaviour
{
    public ParticleSystem particle;
    private CarContrllerTwo player;
    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<CarContrllerTwo>();
    }

    // Update is called once per frame
    void Update()
    {
        // A ray along local right finds the side wall; once it is over 0.15 units away from the
        // side whose sparks play, they stop and the player's slowdown ends.
        if(Physics.Raycast(transform.position, transform.right, out RaycastHit hit))
        {
            if(hit.collider.CompareTag("Wall")&&hit.distance>0.15f&&particle.isPlaying)
            {
                particle.Stop();
                player.slowDown =false;//如果射线检测到空气墙且距离大于0.15f，则停止粒子系统播放，取消玩家减速
            }   
        }
    }

    /// <summary>
    /// Any collider entering starts sparks and slows the player.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        particle.Play();
        player.slowDown = true;//如果触发器检测到空气墙，则播放粒子系统，将玩家减速
    }
}
