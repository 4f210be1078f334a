/*
 * Checkpoint that snaps to the ground on Awake and reports its position once to the GUI-tagged
 * object when the player enters. After that its flag turns toward a fixed rotation.
 */
using UnityEngine;

public class save_zone : MonoBehaviour
{
	
	GameObject main_logik;
	private Transform flag;
	
	bool saved;
	
	RaycastHit hit;
	

 	void  Awake ()
    {
    	main_logik = GameObject.FindGameObjectWithTag("GUI");
    	flag = transform.Find("flag");
    	
    	// The ray starts at y 500 and reaches 1000 units down, so ground must lie between y 500
    	// and -500 to be found.
    	transform.position = new Vector3(transform.position.x, 500, transform.position.z);
    	Physics.Raycast(transform.position, transform.TransformDirection(-Vector3.up),out hit, 1000);
    	transform.position = new Vector3(transform.position.x, hit.point.y, transform.position.z);
    }
    
    void  Update () 
    {
		if (saved)
		{
		    // Lerping by 5*deltaTime closes part of the remaining gap each frame, so the flag
		    // slows as it nears the target.
		    flag.rotation = Quaternion.Lerp(flag.rotation, Quaternion.Euler(270, 360, 0), 5*Time.deltaTime);
		}    
    }
    
    void  OnTriggerEnter ( Collider other  ) 
    {
    	if ( other.transform.root.gameObject.tag == "Player" && saved == false )
    	{    		
    		saved = true;
    		main_logik.SendMessage("SavePos", transform.position, SendMessageOptions.DontRequireReceiver);
    	}
    }
}
