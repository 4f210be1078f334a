/*
 * Spins the object about y at vec degrees per second, through its Rigidbody when rbody is set,
 * otherwise on the transform.
 */
using System;
using UnityEngine;

[Serializable]
public class rotator : MonoBehaviour
{
	public float vec;
	public bool rbody = true;
	private Rigidbody body;
	Quaternion rot;

	public virtual void  Awake (){
		if(rbody)
			body = GetComponent<Rigidbody>();
		else{
			Vector3 angles = rot.eulerAngles;
			angles.x = 90;
			rot.eulerAngles = angles;
		}
	}

	public virtual void  Update (){
		Vector3 angles = rot.eulerAngles;
		// For example, vec 90 over a 0.02 s frame adds 1.8 degrees.
		angles.y += vec * Time.deltaTime;
		rot.eulerAngles = angles;
		if(rbody)
			body.MoveRotation(rot);
		else
		{
			transform.rotation = rot;
		}
	}

	public virtual void  Main (){}
}
