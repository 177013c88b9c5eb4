/*
 * Keeps this object's camera matched to Camera.main every LateUpdate: viewport rect, rotation and
 * field of view. The rendering path is copied once per lookup, and position is never copied.
 */
using UnityEngine;

public class SkyboxCameraScript : MonoBehaviour
{
    private Camera skyboxCamera;
    private Camera parentCamera;

    // Start is called before the first frame update
    void Start()
    {
        GetCamera();       
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // With no main camera the lookup is retried every frame, and the frame is skipped until
        // one exists.
        if (parentCamera == null)
        {
            GetCamera();
            if (parentCamera == null) return;
        }

        skyboxCamera.rect = parentCamera.rect;
        skyboxCamera.transform.rotation = parentCamera.transform.rotation;
        skyboxCamera.fieldOfView = parentCamera.fieldOfView;      
    }

    void GetCamera()
    {
        skyboxCamera = gameObject.GetComponent<Camera>();
        parentCamera = Camera.main;
        if (parentCamera == null) return;
        skyboxCamera.renderingPath = parentCamera.renderingPath;
    }
}
