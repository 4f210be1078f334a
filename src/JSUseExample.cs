using UnityEngine;
using System;

[Serializable]
public class JSUseExample : MonoBehaviour
{

	/// <summary>
	/// Empty constructor; Unity creates MonoBehaviours itself, so setup belongs in Awake or Start,
	/// not here.
	/// </summary>
	public JSUseExample ()
	{
	}

	/// <summary>
	/// OnGUI can run several times per frame, but GUI.Button returns true only on the click event,
	/// so one click sends one message.
	/// </summary>
	public virtual void OnGUI ()
	{
		//You may create a button like this to connect to the Play Services Sertvice
		if (GUI.Button (new Rect (10, 70, 200, 70), "Connect"))
				gameObject.SendMessage ("ConnectToPlaySertivce");
	}
	
	//This message received after successfull player connection
	//Now we may get list of friends, publish our score, and other play games opertaions
	public virtual void PlayerConnectd ()
	{
		Debug.Log ("Player Connected Event received");
	}
	//This message recived in some errors of connection or we may force disconnect
	public virtual void PlayerDisconected ()
	{
		Debug.Log ("Player Disconected Event received");
	}
	
	public virtual void Main ()
	{
	}

}
