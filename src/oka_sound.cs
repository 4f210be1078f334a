/*
 * Raises engine pitch to 1.6 while the screen is touched, and otherwise sets it to 1; in the
 * editor the mouse button decides instead, overriding the touch result.
 */
using UnityEngine;

public class oka_sound : MonoBehaviour
{
	AudioSource aud;
    void  Awake ()
    {
    	aud = GetComponent<AudioSource>();
    }

	void  Update ()
	{	
		if (Input.touchCount > 0)
		{
			aud.pitch=1.6f;
		}
		else
		{
			aud.pitch=1f;
		}
		
		if (Application.isEditor)
		{
			if (Input.GetMouseButton(0))
			{
				aud.pitch = 1.6f;
			}
			else
			{
				aud.pitch = 1f;
			}
			
		}
	}	
}
