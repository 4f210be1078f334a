/*
 * Mud zone trigger: while a wheel's indicator collider named wheelN_ind is inside, the
 * WheelCollider named wheelN under the same root gets this zone's softer forward friction. On exit
 * the friction this zone saved is put back. Slot N-1 of each array belongs to wheel N, and an
 * enter must come before the exit for the restore to use a value this zone saved.
 */
using UnityEngine;

public class dirt : MonoBehaviour
{
	/// <summary>
	/// Public, but Start overwrites all five curve values, so inspector settings for them do not
	/// survive.
	/// </summary>
	public WheelFrictionCurve friction;
	
	/// <summary>
	/// Forward friction each wheel had when it entered this zone, one slot per wheel.
	/// </summary>
	private WheelFrictionCurve[] start_friction = new WheelFrictionCurve[4];
	/// <summary>
	/// Whether this zone saved the wheel's friction: a wheel already in another mud zone keeps the
	/// friction that zone saved.
	/// </summary>
	private bool[] saved = new bool[4];
    void  Start ()
    {
    	friction.extremumSlip = 0.4f;
    	friction.extremumValue = 1;
    	friction.asymptoteSlip = 0.8f;
    	friction.asymptoteValue = 0.5f;
    	friction.stiffness = 0.3f;
    }
    
    void OnTriggerEnter (Collider other)
 	{
  		print(other.gameObject.name);
  		// The collider's name picks the wheel; any other collider passes every check and changes
  		// nothing.
  		if (other.gameObject.name == "wheel1_ind")
  		{
  			// The original friction is saved on enter, unless the wheel already has mud friction
  			// from another zone.
  			saved[0] = !other.transform.root.Find("wheel1").gameObject.GetComponent<WheelCollider>().forwardFriction.Equals(friction);
  			// WheelFrictionCurve is a struct, so Equals above compares it field by field: a wheel
  			// whose curve matches these five values exactly counts as already in mud, and its
  			// curve is not saved.
  			if (saved[0]) start_friction[0] =  other.transform.root.Find("wheel1").gameObject.GetComponent<WheelCollider>().forwardFriction;
  			// forwardFriction returns a copy of the struct, so the new curve takes effect only by
  			// assigning the property as here.
  			other.transform.root.Find("wheel1").gameObject.GetComponent<WheelCollider>().forwardFriction = friction;
  		}
  		
  		// Wheels 2 to 4 repeat the same steps, each with its own name and slot.
  		if (other.gameObject.name == "wheel2_ind")
  		{
  			saved[1] = !other.transform.root.Find("wheel2").gameObject.GetComponent<WheelCollider>().forwardFriction.Equals(friction);
  			if (saved[1]) start_friction[1] =  other.transform.root.Find("wheel2").gameObject.GetComponent<WheelCollider>().forwardFriction;
  			other.transform.root.Find("wheel2").gameObject.GetComponent<WheelCollider>().forwardFriction = friction;
  		}
  		
  		if (other.gameObject.name == "wheel3_ind")
  		{
  			saved[2] = !other.transform.root.Find("wheel3").gameObject.GetComponent<WheelCollider>().forwardFriction.Equals(friction);
  			if (saved[2]) start_friction[2] =  other.transform.root.Find("wheel3").gameObject.GetComponent<WheelCollider>().forwardFriction;
  			other.transform.root.Find("wheel3").gameObject.GetComponent<WheelCollider>().forwardFriction = friction;
  		}
  		
  		if (other.gameObject.name == "wheel4_ind")
  		{
  			saved[3] = !other.transform.root.Find("wheel4").gameObject.GetComponent<WheelCollider>().forwardFriction.Equals(friction);
  			if (saved[3]) start_friction[3] =  other.transform.root.Find("wheel4").gameObject.GetComponent<WheelCollider>().forwardFriction;
  			other.transform.root.Find("wheel4").gameObject.GetComponent<WheelCollider>().forwardFriction = friction;
  		}
 	}
 	
 	void OnTriggerExit (Collider other)
 	{
  		if (other.gameObject.name == "wheel1_ind")
  		{
  			// Exit restores what this zone saved on the matching enter; a zone that saved nothing
  			// leaves the friction as it is.
  			if (saved[0]) other.transform.root.Find("wheel1").gameObject.GetComponent<WheelCollider>().forwardFriction = start_friction[0];
  		}
  		
  		if (other.gameObject.name == "wheel2_ind")
  		{
  			if (saved[1]) other.transform.root.Find("wheel2").gameObject.GetComponent<WheelCollider>().forwardFriction = start_friction[1];
  		}
  		
  		if (other.gameObject.name == "wheel3_ind")
  		{
  			if (saved[2]) other.transform.root.Find("wheel3").gameObject.GetComponent<WheelCollider>().forwardFriction = start_friction[2];
  		}
  		
  		if (other.gameObject.name == "wheel4_ind")
  		{
  			if (saved[3]) other.transform.root.Find("wheel4").gameObject.GetComponent<WheelCollider>().forwardFriction = start_friction[3];
  		}
 	}
}
