using UnityEngine;
using System;

[Serializable]
public class NewBehaviourScript : MonoBehaviour
{

	// The update interval (in seconds).  That is, how often the
	// average is recalculated.
	public float updateInterval = 0.5f;
	
	// Internal data..
	private	float accum;
	private	int frames;
	private float timeleft;
	
	public NewBehaviourScript ()
	{
		updateInterval = 0.5f;
	}
	
	public virtual void  Start ()
	{
		if (!GetComponent<GUIText> ()) {
			print ("FramesPerSecond needs a GUIText component!");
			enabled = false;
			return;
		}
		timeleft = updateInterval;
	}
	
	public virtual void  Update ()
	{
		timeleft -= Time.deltaTime;
		// Adds up instantaneous frames per second, scaled by timeScale; the average over the
		// interval is shown.
		accum += Time.timeScale / Time.deltaTime;
		++frames;
		
		// Interval ended - update GUI text and start new interval
		if (!(timeleft > 0)) {
			// display two fractional digits (f2 format)
			GetComponent<GUIText> ().text = (accum / frames).ToString ("f2");
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
	
	public virtual void Main ()
	{
	}

}
