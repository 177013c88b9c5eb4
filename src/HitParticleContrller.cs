using UnityEngine;

/// <summary>
/// Removes a one-shot hit effect once its particles stop.
/// </summary>
public class HitParticleContrller : MonoBehaviour
{
    private ParticleSystem itself;

    // Start is called before the first frame update
    void Start()
    {
        itself = GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        if(itself.isStopped)
        {
            Destroy(gameObject);
        }
    }
}
