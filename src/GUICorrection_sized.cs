/*
 * Sizes a GUITexture in tenths of the screen, scaled by a size factor. It places the texture
 * either at screen fractions or over a world point seen through the main camera. Awake looks up
 * the camera only when WorldPosition is set and may start Timer, which destroys the object after
 * time_des seconds, and Scaling. NewSize lets another object move the world point and change the
 * size factor.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class GUICorrection_sized : MonoBehaviour
{

	public float xp = 0;
	public float yp = 0;
	public float xs = 0;
	public float ys = 0;
	public bool WorldPosition = false;
	public Vector3 WorldPos;
	public Vector3 correct;
	public bool root_pos = false;
	
	private Camera cam;
	public bool fixedsize = false;
	public bool center = false;
	public float size = 1;
	
	public bool timer_need = false;
	public float time_des = 1;
	
	private float screenx = 0;
	private float screeny = 0;
	
	public bool scaling = false;
	
	public virtual void Awake ()
	{
		if (WorldPosition == true)
			cam = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<Camera> ();
		
		if (timer_need == true)
			StartCoroutine ("Timer");
		
		if (scaling == true)
			StartCoroutine ("Scaling");
	}
	
	public virtual void Update ()
	{
		screeny = Screen.height / 10;
		screenx = Screen.width / 10;
		if (WorldPosition == false) {
			if (fixedsize == true) {
				GetComponent<GUITexture> ().pixelInset = new Rect (screenx * xp, screeny * yp, screeny * xs * size, screeny * ys * size);
				if (center == true)
					GetComponent<GUITexture> ().pixelInset = new Rect (screenx * xp - (GetComponent<GUITexture> ().pixelInset.width / 2), screeny * yp - (GetComponent<GUITexture> ().pixelInset.height / 2), screeny * xs * size, screeny * ys * size);
			} else {
				GetComponent<GUITexture> ().pixelInset = new Rect (screenx * xp, screeny * yp, screenx * xs * size, screeny * ys * size);
				if (center == true)
					GetComponent<GUITexture> ().pixelInset = new Rect (screenx * xp - (GetComponent<GUITexture> ().pixelInset.width / 2), screeny * yp - (GetComponent<GUITexture> ().pixelInset.height / 2), screenx * xs * size, screeny * ys * size);
			}
		} else {
			// WorldToScreenPoint counts pixels from the bottom-left corner, and subtracting half
			// the screen makes them relative to the centre; x is also shifted by half the inset
			// width from before this assignment. A point at (1200, 700) on 1920x1080 with width
			// 108 gives x 186, y 160.
			GetComponent<GUITexture> ().pixelInset = new Rect ((cam.WorldToScreenPoint (WorldPos).x - (Screen.width / 2)) - (GetComponent<GUITexture> ().pixelInset.width / 2), (cam.WorldToScreenPoint (WorldPos).y - (Screen.height / 2)), (screeny * xs * size), (screeny * ys * size));
			
			// Replaces the computed x and y with those of the root's GUITexture inset, keeping
			// this inset's size.
			if (root_pos == true) {
				float rootX = transform.root.GetComponent<GUITexture> ().pixelInset.x;
				Rect inset = GetComponent<GUITexture> ().pixelInset;
				inset.x = rootX;
				GetComponent<GUITexture> ().pixelInset = inset;
				
				float rootY = transform.root.GetComponent<GUITexture> ().pixelInset.y;
				inset = GetComponent<GUITexture> ().pixelInset;
				inset.y = rootY;
				GetComponent<GUITexture> ().pixelInset = inset;
			}
			
			// correct.y is scaled by screenx and correct.x by screeny: on 1920x1080, correct (1,
			// 1) adds 192 to y and 108 to x.
			float correctedY = GetComponent<GUITexture> ().pixelInset.y + (screenx * correct.y);
			Rect corrected = GetComponent<GUITexture> ().pixelInset;
			corrected.y = correctedY;
			GetComponent<GUITexture> ().pixelInset = corrected;
			
			float correctedX = GetComponent<GUITexture> ().pixelInset.x + (screeny * correct.x);
			corrected = GetComponent<GUITexture> ().pixelInset;
			corrected.x = correctedX;
			GetComponent<GUITexture> ().pixelInset = corrected;
			
		}
		
	}
	
	public virtual IEnumerator Scaling ()
	{
		float i = 0;
		// 30 steps add 0.3 to both the x and y scale.
		while (i < 30) {
			
			Vector3 scale = transform.localScale;
			scale.x += 0.01f;
			transform.localScale = scale;
			
			scale = transform.localScale;
			scale.y += 0.01f;
			transform.localScale = scale;
			yield return new WaitForSeconds (0.01f);
			i += 1;
		}
		
		
	}
	
	public virtual void NewSize (Vector4 s)
	{
		print (s);
		// size = 1 / w, clamped to [0.3, 1]: w 2 gives 0.5 and w 5 gives 0.3; w 0 gives float
		// infinity, which clamps to 1.
		size = 1 / s.w;
		if (size < 0.3f)
			size = 0.3f;
		if (size > 1)
			size = 1;
		WorldPos.x = s.x;
		WorldPos.y = s.y;
		WorldPos.z = s.z;
	}
	
	public virtual IEnumerator Timer ()
	{
		yield return new WaitForSeconds (time_des);
		
		Destroy (gameObject);
	}
	
	public virtual void Main ()
	{
	}

}
