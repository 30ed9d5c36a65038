/*
 * Wraps SDK_Manager.instance calls so they can be wired to UI events in the Inspector. When
 * IsAutoManageBanner is set, the banner is shown in Start and closed in OnDestroy, so its lifetime
 * matches this object's.
 */
using UnityEngine;

public class ADManager : MonoBehaviour
{
    [Header("是否自动管理Banner")]
    public bool IsAutoManageBanner = false;

    private void Start()
    {
        //自动管理Banner
        if (IsAutoManageBanner)
            SDK_Manager.instance.ShowBanner();
    }

    private void OnDestroy()
    {
        //自动管理Banner
        if (IsAutoManageBanner)
            SDK_Manager.instance.CloseBanner();
    }

    //自己管理Banner API
    public void ShowBanner()
    {
        SDK_Manager.instance.ShowBanner();
    }
    public void CloseBanner()
    {
        SDK_Manager.instance.CloseBanner();
    }

    //插屏
    public void ShowNative()
    {
        SDK_Manager.instance.ShowNative();
    }

    public void ShowNativeHall()
    {
        SDK_Manager.instance.ShowNativeHall();
    }

    public void ShowVideoStatic()
    {
        SDK_Manager.instance.ShowVideoStatic();
    }

    //全屏插屏API
    public void ShowInsert()
    {
        SDK_Manager.instance.ShowInsert();
    }

    /// <summary>
    /// Forwards a back-button press to the SDK. PanelManager.HidePanel makes the same call when
    /// only the root panel remains.
    /// </summary>
    public void OnPressBack()
    {
        SDK_Manager.instance.OnPressBack();
    }
}
