/*
 * Keeps this object at the fixed offset vec from the object tagged "Player" in every frame while
 * tracking is on; StopTrack clears both the flag and the target.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class camera_control : MonoBehaviour
{

	private GameObject target = null;
	public Vector3 vec;
	public bool aw = false;
	public bool track = false;
	
	public virtual void Awake ()
	{
		if (aw == true) {
			target = GameObject.FindGameObjectWithTag ("Player");
			track = true;
		}
	}
	
	public virtual IEnumerator StartTrack (GameObject t)
	{
		// Waits half a second before looking up the Player by tag and turning tracking on.
		yield return new WaitForSeconds (0.5f);
		target = GameObject.FindGameObjectWithTag ("Player");
		track = true;
	}
	
	public virtual void Update ()
	{
		if (track == true && target != null)
			transform.position = target.transform.position + vec;
	}
	
	public virtual void StopTrack ()
	{
		track = false;
		target = null;
	}
	
	public virtual void Main ()
	{
	}

}
