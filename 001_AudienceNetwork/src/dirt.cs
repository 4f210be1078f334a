using UnityEngine;

public class dirt : MonoBehaviour
{
	public WheelFrictionCurve friction;
	
	/// <summary>
	/// Holds the original friction of each wheel, indexed by wheel number minus one, so it can be
	/// restored on exit.
	/// </summary>
	private WheelFrictionCurve[] start_friction = new WheelFrictionCurve[4];
    void  Start ()
    {
    	// Forward friction in mud has low stiffness (0.3) and loses grip after 0.4 slip.
    	friction.extremumSlip = 0.4f;
    	friction.extremumValue = 1;
    	friction.asymptoteSlip = 0.8f;
    	friction.asymptoteValue = 0.5f;
    	friction.stiffness = 0.3f;
    }
    
    void OnTriggerEnter (Collider other)
 	{
  		print(other.gameObject.name);
  		// The "_ind" trigger child picks the matching WheelCollider under the same root.
  		if (other.gameObject.name == "wheel1_ind")
  		{
  			// The original friction is saved on every enter; if a wheel enters a second mud zone
  			// before leaving the first, the mud value is saved instead and later restored.
  			start_friction[0] =  other.transform.root.Find("wheel1").gameObject.GetComponent<WheelCollider>().forwardFriction;
  			other.transform.root.Find("wheel1").gameObject.GetComponent<WheelCollider>().forwardFriction = friction;
  		}
  		
  		if (other.gameObject.name == "wheel2_ind")
  		{
  			start_friction[1] =  other.transform.root.Find("wheel2").gameObject.GetComponent<WheelCollider>().forwardFriction;
  			other.transform.root.Find("wheel2").gameObject.GetComponent<WheelCollider>().forwardFriction = friction;
  		}
  		
  		if (other.gameObject.name == "wheel3_ind")
  		{
  			start_friction[2] =  other.transform.root.Find("wheel3").gameObject.GetComponent<WheelCollider>().forwardFriction;
  			other.transform.root.Find("wheel3").gameObject.GetComponent<WheelCollider>().forwardFriction = friction;
  		}
  		
  		if (other.gameObject.name == "wheel4_ind")
  		{
  			start_friction[3] =  other.transform.root.Find("wheel4").gameObject.GetComponent<WheelCollider>().forwardFriction;
  			other.transform.root.Find("wheel4").gameObject.GetComponent<WheelCollider>().forwardFriction = friction;
  		}
 	}
 	
 	void OnTriggerExit (Collider other)
 	{
  		if (other.gameObject.name == "wheel1_ind")
  		{
  			// Exit restores whatever was saved on the matching enter; an exit with no earlier
  			// enter writes a default struct.
  			other.transform.root.Find("wheel1").gameObject.GetComponent<WheelCollider>().forwardFriction = start_friction[0];
  		}
  		
  		if (other.gameObject.name == "wheel2_ind")
  		{
  			other.transform.root.Find("wheel2").gameObject.GetComponent<WheelCollider>().forwardFriction = start_friction[1];
  		}
  		
  		if (other.gameObject.name == "wheel3_ind")
  		{
  			other.transform.root.Find("wheel3").gameObject.GetComponent<WheelCollider>().forwardFriction = start_friction[2];
  		}
  		
  		if (other.gameObject.name == "wheel4_ind")
  		{
  			other.transform.root.Find("wheel4").gameObject.GetComponent<WheelCollider>().forwardFriction = start_friction[3];
  		}
 	}
}
