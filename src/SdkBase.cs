/*
 * Defines the ad, payment and login calls as virtual methods that only log in SdkBase, plus an
 * Android subclass that forwards each one to the current Unity activity by Java method name.
 * SdkForAndroid looks up the activity once in its constructor. Every override logs and then goes
 * through the shared Call helper, which turns Java-side exceptions into warnings.
 */
using UnityEngine;

/// <summary>
/// Used directly off Android, so every call there ends in a log line and no ad or payment happens.
/// </summary>
public class SdkBase
{
    public SdkBase()
	{
	}

    public virtual void showBannerStatic()
    {
        Debug.Log("norroro SdkBase showBannerStatic()");
    }

    public virtual void showInsertStatic()
    {
        Debug.Log("norroro SdkBase showInsertStatic()");
	}

    public virtual void showNativeStatic()
    {
        Debug.Log("norroro SdkBase showNativeStatic()");
	}

	public virtual void showNativeHallStatic()
	{
		Debug.Log("norroro SdkBase showNativeHallStatic()");
	}

	public virtual void showVideoStatic()
    {
        Debug.Log("norroro SdkBase showVideoStatic()");
	}

    public virtual void closeBannerStatic()
    {
        Debug.Log("norroro SdkBase closeBannerStatic()");
	}

    public virtual void onPressBack()
    {
        Debug.Log("norroro SdkBase onPressBack()");
    }

	public virtual void getModuleFlag()
	{
		Debug.Log("norroro SdkBase getModuleFlag()");
	}

    public virtual void sendEvent(string eventMsg)
    {
        Debug.Log("SdkBase sendEvent()");
    }
    public virtual void payPlatform(string orderID, string pName, string param, int money, int flag)
    {
		Debug.Log("norroro SdkBase payPlatform()");
    }

    public virtual void login()
    {
        Debug.Log("norroro SdkBase login()");
    }
}

public class SdkForAndroid : SdkBase
{
	AndroidJavaClass jc;
	AndroidJavaObject jo;

	public SdkForAndroid()
	{

		// UnityPlayer's static currentActivity is the Java activity whose methods Call invokes; if
		// it comes back null, Call skips every invocation.
		jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
	}

	void Call(string funcName, params object[] args)
	{
		try
		{
			// Any failure, including a Java method missing under that name, is caught and logged
			// as a warning, so callers never see an exception from the bridge.
			if (jo != null)
				jo.Call(funcName, args);
		}
		catch(System.Exception ex)
		{
			Debug.LogWarning(ex.Message);
		}
	}

	public override void showBannerStatic()
    {
        Debug.Log("norroro SdkForAndroid showBannerStatic()");
		// The Java name matches the C# method name; the activity must declare a public method with
		// that name and no parameters.
		Call("showBannerStatic");
	}

    public override void showInsertStatic()
    {
        Debug.Log("norroro SdkForAndroid showInsertStatic()");
		Call("showInsertStatic");
    }
    public override void showNativeStatic()
    {
        Debug.Log("norroro SdkForAndroid showNativeStatic()");
		Call("showNativeStatic");
    }

	public override void showNativeHallStatic()
	{
		Debug.Log("norroro SdkForAndroid showNativeHallStatic()");
		Call("showNativeHallStatic");
	}

	public override void showVideoStatic()
    {
        Debug.Log("norroro SdkForAndroid showVideoStatic()");
		Call("showVideoStatic");
    }
    public override void closeBannerStatic()
    {
        Debug.Log("norroro SdkForAndroid closeBannerStatic()");
		Call("closeBannerStatic");
    }

    public override void onPressBack()
    {
        Debug.Log("norroro SdkForAndroid onPressBack()");
		Call("onPressBack");
    }

	public override void getModuleFlag()
	{
		Debug.Log("norroro SdkForAndroid getModuleFlag()");
		Call("getModuleFlag");
	}

	public override void sendEvent(string eventMsg)
    {
		Debug.Log("norroro SdkForAndroid sendEvent()");
		Call("sendEvent");
    }
    public override void payPlatform(string orderID, string pName, string param, int money, int flag)
    {
		Debug.Log("norroro SdkForAndroid payPlatform()");
		Call("payPlatform");
    }
    public override void login()
    {
        Debug.Log("norroro SdkForAndroid login()");
		Call("login");
    }
}
