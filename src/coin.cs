/*
 * Pickup that, when any collider under the player's root enters it, sends coin_c to the GUI-tagged
 * object and destroys itself.
 */
using UnityEngine;

public class coin : MonoBehaviour
{	
	bool colect;
	GameObject guis;
    void  Awake ()
    {
    	guis = GameObject.FindGameObjectWithTag("GUI");
    }
    
    void OnTriggerEnter (Collider other)
 	{
    	// colect stops a second count if another player collider enters before the deferred
    	// Destroy removes the coin.
    	if (!colect)
    	{
    		if (other.transform.root.gameObject.tag == "Player")
    		{
    			colect = true;
    			guis.SendMessage("coin_c", SendMessageOptions.DontRequireReceiver);
    			Destroy(gameObject);
    		}
    	}
   	}
}
