/*
 * On the first entry of an object whose root is tagged Player, messages the GUI-tagged object
 * according to the start, finish and dead flags.
 */
using System;
using UnityEngine;

[Serializable]
public class start_finish_dead : MonoBehaviour
{
	public bool start;
	public bool finish;
	public bool dead;
	bool can = true;
	GameObject gui_logic;
	public GameObject water_splash;

	public virtual void  Awake (){ 
		gui_logic = GameObject.FindGameObjectWithTag ("GUI");
	}

	public virtual void  Update (){}
	
	public virtual void OnTriggerEnter (Collider other){
		if(other.transform.root.gameObject.tag == "Player" && can){
			// Cleared at once, so later entries do nothing.
			can = false;
			
			if(start)
				gui_logic.SendMessage("StartGame",SendMessageOptions.DontRequireReceiver);		
			if(finish)
				gui_logic.SendMessage("Finish",SendMessageOptions.DontRequireReceiver);
			if(dead){
				gui_logic.SendMessage("Dead",SendMessageOptions.DontRequireReceiver);
				// The splash spawns at the entering collider's position.
				if(water_splash != null)
					Instantiate(water_splash,other.transform.position, Quaternion.identity);
			}
		}
	}
	
	public virtual void  Main (){}
}
