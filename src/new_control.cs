using UnityEngine;

public class new_control : MonoBehaviour
{
	float axel;
	public Rigidbody[] wheels = new Rigidbody[4];
    void  Awake ()
    {
    	foreach(Rigidbody i in wheels)
    	{
    		// Caps wheel spin at 30 rad/s so constant torque cannot spin the wheels without limit.
    		i.maxAngularVelocity = 30;
    	}
    }

    void  FixedUpdate ()
    {
    	if (Input.GetMouseButton(0))
    	{
    		// Holding the button applies constant torque around z; releasing it drops torque to
    		// zero, also when the release frame ran no physics step.
    		axel = 100;
    	}
    	if (Input.GetMouseButtonUp(0) || !Input.GetMouseButton(0))
    	{
    		axel = 0;
    	}
    
    	
    
    	foreach(Rigidbody i in wheels)
    	{
    		i.AddTorque(0, 0, axel);
    	}
    }
}
