/*
 * Splash loader that survives scene loads: it starts loading the named scene, or the next build
 * index when no name is set, then half a second later calls HideSplash on the current Android
 * activity and destroys itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// 启动画面关闭处理
/// </summary>
public class HideSlaphForAndroid : MonoBehaviour{
    public string loadScene;//自定义场景名
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
    void Start() { StartCoroutine(LoadScene()); }
    IEnumerator LoadScene()
    {

        if (!string.IsNullOrEmpty(loadScene))//优先级为关卡名
        {
            SceneManager.LoadSceneAsync(loadScene);

        }
        else
        {
            int n = SceneManager.sceneCountInBuildSettings;//工程中总场景数
            int c = Application.loadedLevel;//当前场景
            // From the last scene in the build, nothing loads.
            if (c + 1 < n)
            {
                SceneManager.LoadSceneAsync(c + 1);//再跳转到当前索引的下一场景
            }
        }

        // Waits one frame before scheduling OnFinish.
        yield return 0;
        Invoke("OnFinish", 0.5f);

    }

    void OnFinish ()
    {
		// On other platforms the object is simply destroyed.
		if (Application.platform.Equals(RuntimePlatform.Android)) {
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
					jo.Call ("HideSplash");
				}
			}
		}
        Destroy(gameObject);
    }
}
