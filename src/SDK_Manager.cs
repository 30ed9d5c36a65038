/*
 * Holds one persistent ad and platform bridge and forwards button handlers to it. Awake keeps the
 * first instance and picks the Android bridge or the logging base by platform. The Show and Close
 * methods each pass straight through to that sdk object. IsShowADButton and IsADButton turn a "1"
 * or any other string into the IsShow and IsVideoBtn flags.
 */
using System;
using UnityEngine;
public class SDK_Manager : MonoBehaviour
{

    private static SDK_Manager _instance;

    public static SDK_Manager instance
    {
        get { return _instance; }
        set { _instance = value; }
    }
    SdkBase sdk;
	[Header("默认是否显示广告按钮")]
	public bool IsShow = false;
	[Header("默认显示视频广告按钮")]
	public bool IsVideoBtn = false;
    // Use this for initialization
	void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyImmediate(gameObject);
        }


        // The Android bridge, or the logging SdkBase off Android, is built on every Awake, even for
        // a duplicate that is being destroyed.
        sdk = Application.platform.Equals(RuntimePlatform.Android) ? new SdkForAndroid() : new SdkBase();
        ConfuseCode();
    }
    public void ShowBanner()
    {
        sdk.showBannerStatic();
    }
    public void ShowInsert()
    {
        sdk.showInsertStatic();
    }
    public void ShowNative()
    {
        sdk.showNativeStatic();
    }
    public void ShowNativeHall()
    {
        sdk.showNativeHallStatic();
    }
    public void ShowVideoStatic()
    {
        sdk.showVideoStatic();
    }
    public void CloseBanner()
    {
        sdk.closeBannerStatic();
    }
    public void OnPressBack()
    {
        sdk.onPressBack();
    }
    public void GetModuleFlag()
    {
        sdk.getModuleFlag();
    }
    
    public void SendEvent()
    {
    }
    public void PayPlatform()
    {
    }

    public void Login()
    {
        sdk.login();
    }
    public void IsShowADButton(string isOrNot = "1")
    {
        //1显示开屏广告按钮
        //0不显示开屏广告按钮
        Debug.Log("norroro isOrNot == " + isOrNot);
        // Exact match only: " 1" with spaces sets false here, while IsADButton trims first and
        // would set true.
        if (isOrNot.Equals("1"))
        {
            IsShow = true;
        }
        else
        {
            IsShow = false;
        }
        
    }

	/// <summary>
	/// A null argument throws on Trim; the default "1" applies only when no argument is passed.
	/// </summary>
	public void IsADButton(string isOrNot = "1")
    {
        //1显示开屏广告按钮
        //0不显示开屏广告按钮

        if (isOrNot.Trim().Equals("1"))
        {
            IsVideoBtn = true;
        }
        else
        {
            IsVideoBtn = false;
        }
        
    }





	public void ConfuseCode(){
	//一个及其无价值的代码
	 //无意义的代码，用于隔绝jar包的validate校验
		int a = UnityEngine.Random.Range(10, 100000);
		int Confuse = 0;
		// Adds 1 through a-1, so an a of 10 logs 45; for large a the int sum exceeds its range and
		// wraps.
		for (int i = 1; i < a; i++){
			Confuse += i;
		}
		Debug.Log(Confuse);
	}
}
