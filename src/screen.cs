/*
 * Pressing Space saves a screenshot to the file icco.png.
 */
using UnityEngine;

public class screen : MonoBehaviour
{
  	
    void  Start ()
    {
    	
    }

	void  Update ()
	{
	    if (Input.GetKeyDown (KeyCode.Space))
	    {
	         Application.CaptureScreenshot("icco.png");
	    }
	}
}
