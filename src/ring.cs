/*
 * When anything under a root object named carOrigin enters the trigger, the child seg is destroyed
 * and the child blocks is activated in its place.
 */
using System;
using UnityEngine;

[Serializable]
public class ring : MonoBehaviour
{
	GameObject segment;
	GameObject des_sigments;

	public virtual void  Awake (){
		segment = transform.Find ("seg").gameObject;
		des_sigments = transform.Find ("blocks").gameObject;
	}

	public virtual void OnTriggerEnter (Collider other){
		if(other.gameObject.transform.root.gameObject.name == "carOrigin"){
			Destroy (segment);
			des_sigments.SetActive (true);
		}
	}

	public virtual void  Main (){}
}
