// Stand-ins for the services the game reaches by message: the ad network (the object tagged
// "ads"), the store's billing (tagged "billing") and the Play Services sign-in. None of them
// can be had here; each answers the messages the game sends.
using UnityEngine;

/// <summary>The ad network: a video is always ready and always watched to its end.</summary>
public class AdsStandIn : MonoBehaviour
{
	GameObject Gui() => GameObject.FindGameObjectWithTag("GUI");

	void Start()
	{
		Gui()?.SendMessage("BilingReady", true, SendMessageOptions.DontRequireReceiver);
	}

	void ShowUnityAds(string placement) => Play(placement);
	void ShowAdColony(string placement) => Play(placement);

	/// <summary>A rewarded video names its placement; a plain ad, sent without one, pays nothing.</summary>
	void Play(string placement)
	{
		Debug.Log("Ad shown: " + (placement ?? "plain"));
		if (placement == null) return;
		Gui()?.SendMessage(placement == "double" ? "DoubleVideoComplete" : "BilingResultVideo", true, SendMessageOptions.DontRequireReceiver);
	}

	void GetDoubleButton()
	{
		Gui()?.SendMessage("EnableDouble", SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>The store's billing: every purchase answers unpaid.</summary>
public class BillingStandIn : MonoBehaviour
{
	void purchase(string id)
	{
		Debug.Log("Purchase " + id + ": not paid");
	}
}

/// <summary>The Play Services sign-in: a connect request connects.</summary>
public class PlayServicesStandIn : MonoBehaviour
{
	void ConnectToPlaySertivce()
	{
		SendMessage("PlayerConnectd");
	}
}
