/*
 * Cross-fades two child lights forever. Each half-cycle moves 0.025 intensity per step over 20
 * steps, a total shift of 0.5, so at a timechange of 0.1 a full cycle takes 4 seconds and leaves
 * both intensities where they began.
 */
using UnityEngine;
using System.Collections;

public class slots_light : MonoBehaviour
{
	Light light1;
	Light light2;
	public float timechange = 0.1f;
	
    void  Awake ()
    {
        light1 = transform.Find("l1").GetComponent<Light>();
        light2 = transform.Find("l2").GetComponent<Light>();
        
        StartCoroutine("lightchange");
    }

	IEnumerator lightchange()
	{
		while(true)
		{
			for(int i=0; i<20; i++)
			{
				light1.intensity -= 0.025f;
				light2.intensity += 0.025f;
				yield return new WaitForSeconds(timechange);
			}
			for(int i=0; i<20; i++)
			{
				light1.intensity += 0.025f;
				light2.intensity -= 0.025f;
				yield return new WaitForSeconds(timechange);
			}
		}
	}
	
}
