/*
 * Thunder loop: plays grom_a and flashes the tagged light to 3.5 for 0.1 seconds, then sets it to
 * 0. It then waits a whole number of seconds from 1 to 7, since the int Random.Range excludes 8.
 */
using UnityEngine;
using System.Collections;

public class weaver : MonoBehaviour
{
	
	AudioSource aud;
	 public AudioClip grom_a;
	Light lig;
    void  Awake ()
    {
        aud = GetComponent<AudioSource>();
        lig = GameObject.FindGameObjectWithTag("light").GetComponent<Light>();
        
        
        StartCoroutine("grom");
    }

    void  Update () 
    {
    
    }
    
    IEnumerator grom()
    {
    	while (true)
    	{
    		aud.PlayOneShot(grom_a);
    		lig.intensity = 3.5f;
    		
    		yield return new WaitForSeconds(0.1f);
    		lig.intensity=0f;
    		yield return new WaitForSeconds(Random.Range(1,8));
    	}
    }
}
