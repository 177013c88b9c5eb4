using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GiftContrller : MonoBehaviour
{
    private RectTransform rect;
    private float originalY;
    public float lerperTime = 1.25f;

    // Start is called before the first frame update
    void Start()
    {
        rect = GetComponent<RectTransform>();
        originalY = rect.localPosition.y;
        // Start and OnEnable each restart the loop, so only one runs; the rect check guards the
        // first OnEnable, which runs before Start assigns it.
        StopAllCoroutines();
        StartCoroutine(Shaker());
    }

    private void OnEnable()
    {
        StopAllCoroutines();
        StartCoroutine(Shaker());
    }

    IEnumerator Shaker()
    {
        while (true)
        {
            float val = 0;
            // Bobs up to 10 units above the start height and back, at lerperTime units per second:
            // 1.25 gives about 8 seconds each way.
            while (val <= 10)
            {
                val += (Time.deltaTime * lerperTime);
                if (rect != null)
                {
                    rect.localPosition = new Vector3(rect.localPosition.x, originalY + val, rect.localPosition.z);
                }
                yield return new WaitForEndOfFrame();
            }

            while (val > 0)
            {
                val -= (Time.deltaTime * lerperTime);
                // Unchecked, unlike the rising half; by this point the rect has been set.
                rect.localPosition = new Vector3(rect.localPosition.x, originalY + val, rect.localPosition.z);
                yield return new WaitForEndOfFrame();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
