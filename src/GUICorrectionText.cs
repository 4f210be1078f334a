/*
 * Places a GUIText and sets its font size in tenths of the screen every frame. When ned_resize is
 * set, OnEnable makes the text large (sizet 2.5) and fully transparent, ready for Naezd to fade it
 * in.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class GUICorrectionText : MonoBehaviour
{

	public float sizet = 0;
	public float xp = 0;
	public float yp = 0;
	public bool ned_resize = false;
	private float screenx = 0;
	private float screeny = 0;
	
	public virtual void OnEnable ()
	{
		if (ned_resize == true) {
			print ("Resized");
			sizet = 2.5f;
			GetComponent<GUIText> ().color = new Color (GetComponent<GUIText> ().color.r, GetComponent<GUIText> ().color.g, GetComponent<GUIText> ().color.b, 0);
		}
	}
	
	public virtual void Update ()
	{
		screeny = Screen.height / 10;
		screenx = Screen.width / 10;
		GetComponent<GUIText> ().pixelOffset = new Vector2 (screenx * xp, screeny * yp);
		//change font size
		GetComponent<GUIText> ().fontSize = ((int)(screeny * sizet));
	}
	
	public virtual IEnumerator Naezd ()
	{
		print ("NAEZD");
		int i = 0;
		// 20 steps shrink sizet from 2.5 to 0.5 and raise alpha from 0 to 1.0; Update truncates
		// the font size, so on 1080 pixels height it ends at 54.
		while (i < 20) {
			//changer color (alpha)
			sizet -= 0.1f;
			GetComponent<GUIText> ().color = new Color (GetComponent<GUIText> ().color.r, GetComponent<GUIText> ().color.g, GetComponent<GUIText> ().color.b, (GetComponent<GUIText> ().color.a + 0.05f));
			
			yield return new WaitForSeconds (0.01f);
			i++;
		}
	}
	
	public virtual void OnLevelWasLoaded (int level)
	{
	}
	
	public virtual void Main ()
	{
	}

}
