/*
 * Hides the native splash screen on Android. The object survives scene loads, waits one frame
 * after Start, then after 0.5 s calls HideSplash on the current Unity activity through JNI and
 * destroys itself. On other platforms it skips the Java call.
 */
using System.Collections;
using UnityEngine;

public class HideSlaphForAndroid : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    void Start()
    {
        StartCoroutine(HideSplashLater());
    }

    private IEnumerator HideSplashLater()
    {
        yield return 0;

        //计时器500毫秒取消gameObject
        Invoke("OnFinish", 0.5f);
    }

    /// <summary>
    /// OnFinish隐藏启动画面
    /// </summary>
    void OnFinish()
    {
        if (Application.platform.Equals(RuntimePlatform.Android))
        {
            using (AndroidJavaClass unityActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject activity = unityActivity.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    activity.Call("HideSplash");
                }
            }
        }

        Destroy(gameObject);
    }
}
