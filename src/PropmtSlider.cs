using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PropmtSlider : MonoBehaviour
{
    private Slider slide;
    public float lerperTime = 1.25f;

    // Start is called before the first frame update
    void Start()
    {
        slide = GetComponent<Slider>();
        // Like GiftContrller, Start and OnEnable each restart the loop, so only one runs, and the
        // null check covers the call before Start.
        StopAllCoroutines();
        StartCoroutine(SlideRoutine());
    }

    private void OnEnable()
    {
        StopAllCoroutines();
        StartCoroutine(SlideRoutine());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator SlideRoutine()
    {
        while (true)
        {
            float val = 0;
            // Sweeps the slider from 0 to 1 and back, taking lerperTime seconds each way.
            while (val <= 1)
            {
                val += (Time.deltaTime / lerperTime);
                if (slide != null)
                {
                    slide.value = val;
                }
                yield return new WaitForEndOfFrame();
            }

            while (val > 0)
            {
                val -= (Time.deltaTime / lerperTime);
                slide.value = val;
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
