/*
 * Lays out a GUITexture in tenths of the screen width and height, recomputing its pixel inset in
 * Update, and can play a slide-in animation and request ads. Awake caches the texture, the start
 * position, an optional AudioSource on the root and the object tagged "ads", then may start Anim.
 * Anim runs a slide for each set direction flag, then asks the ads object for ads and may play a
 * sound. AnimBack puts the object back at the cached start position and deactivates it or its
 * parent. With After_Click set, the ad requests come from a touch that begins on the texture, not
 * from the end of Anim.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class GUICorrection : MonoBehaviour
{

	/// <summary>
	/// xp and yp place the inset and xs and ys size it, all in tenths of the screen, so xp = 5 puts
	/// the left edge at mid-width.
	/// </summary>
	public float xp = 0;
	public float yp = 0;
	public float xs = 0;
	public float ys = 0;
	public bool first_anim = false;
	
	/// <summary>
	/// Gets an Anim message at step 10 of each slide, so a chained element starts while this one is
	/// still moving.
	/// </summary>
	public GameObject second_obj = null;
	
	/// <summary>
	/// Each set flag runs its own 25-step slide in the order right_left, left_right, up_down,
	/// down_up, so several set flags play one after another.
	/// </summary>
	public bool up_down = false;
	public bool down_up = false;
	public bool left_right = false;
	public bool right_left = false;
	
	/// <summary>
	/// fixedsize takes the width from the screen height as well, so the inset keeps its aspect
	/// ratio whatever the screen shape.
	/// </summary>
	public bool fixedsize = false;
	public bool center = false;
	public bool update_pos = true;
	private float screenx = 0;
	private float screeny = 0;
	
	/// <summary>
	/// Chooses whether AnimBack deactivates the parent or only this object.
	/// </summary>
	public bool back_paretn = true;
	
	private GUITexture textur = null;
	private bool centered = false;
	
	/// <summary>
	/// The ad flags choose which messages go to the ads object; several may be set at once.
	/// </summary>
	public bool needAd = false;
	public bool After_Click = false;
	private GameObject ads = null;
	public bool admob = false;
	public bool Unityads = false;
	public bool Leadbolt = false;
	public bool need_root_sound = false;
	private AudioSource aud = null;
	public AudioClip sound_for_play = null;
	/// <summary>
	/// Captured in Awake before any slide, so AnimBack returns to the position the object had
	/// before Anim moved it.
	/// </summary>
	private Vector3 start_pos;
	
	public bool need_to_zero = false;
	public bool neede = false;
	
	public virtual void Awake ()
	{
		textur = GetComponent<GUITexture> ();
		start_pos = transform.position;
		if (need_root_sound)
			aud = transform.root.gameObject.GetComponent<AudioSource> ();
		
		// Null when no object carries the tag; every ad branch checks this before sending.
		ads = GameObject.FindGameObjectWithTag ("ads");
		
		if (first_anim)
			StartCoroutine ("Anim");
	}
	
	public virtual void OnDisable ()
	{
		if (need_to_zero) {
			transform.position = new Vector3 (transform.position.x, 0, transform.position.z);
		}
	}
	
	public virtual IEnumerator Anim ()
	{
		print (gameObject.name + " coroytine");
		if (right_left == true) {
			int i = 0;
			while (i < 25) {
				if (second_obj != null && i == 10)
					second_obj.SendMessage ("Anim", SendMessageOptions.DontRequireReceiver);
				
				// 25 steps of 0.04 move the object 1.0 world unit in total; each wait resumes no
				// sooner than the next frame, so the slide's duration depends on the frame rate.
				transform.position = new Vector3 ((transform.position.x - 0.04f), transform.position.y, transform.position.z);
				
				yield return new WaitForSeconds (0.01f);
				i++;
			}
			
		}
		
		if (left_right == true) {
			int i = 0;
			while (i < 25) {
				if (second_obj != null && i == 10)
					second_obj.SendMessage ("Anim", SendMessageOptions.DontRequireReceiver);
				transform.position = new Vector3 ((transform.position.x + 0.04f), transform.position.y, transform.position.z);
				
				yield return new WaitForSeconds (0.01f);
				i++;
			}
			
		}
		
		if (up_down == true) {
			int i = 0;
			while (i < 25) {
				if (second_obj != null && i == 10)
					second_obj.SendMessage ("Anim", SendMessageOptions.DontRequireReceiver);
				transform.position = new Vector3 (transform.position.x, (transform.position.y - 0.04f), transform.position.z);
				
				yield return new WaitForSeconds (0.01f);
				i++;
			}
			
		}
		
		if (down_up == true) {
			int i = 0;
			while (i < 25) {
				if (second_obj != null && i == 10)
					second_obj.SendMessage ("Anim", SendMessageOptions.DontRequireReceiver);
				transform.position = new Vector3 (transform.position.x, (transform.position.y + 0.04f), transform.position.z);
				
				yield return new WaitForSeconds (0.01f);
				i++;
			}
		}
		
		// With After_Click set, the ad requests come from a touch in Update instead.
		if (After_Click == false) {
			if (ads != null && needAd == true) {
				if (admob == true)
					ads.SendMessage ("ShowAdmob", SendMessageOptions.DontRequireReceiver);
				if (Unityads == true)
					ads.SendMessage ("ShowUnityAds", SendMessageOptions.DontRequireReceiver);
				if (Leadbolt == true)
					ads.SendMessage ("ShowLeadbolt", SendMessageOptions.DontRequireReceiver);
			}
		}
		
		if (need_root_sound)
			aud.PlayOneShot (sound_for_play);
		
		print ("END COROYT" + gameObject.name);
	}
	
	public virtual void AnimBack ()
	{
		transform.position = start_pos;
		if (back_paretn == true)
			transform.parent.gameObject.SetActive (false);
		else
			transform.gameObject.SetActive (false);
	}
	
	public virtual void Update ()
	{
		// Screen.height and Screen.width are ints, so this division truncates: a 1920x1080 screen
		// gives screenx 192 and screeny 108.
		screeny = Screen.height / 10;
		screenx = Screen.width / 10;
		if (update_pos == true) {
			if (fixedsize == true) {
				// On 1920x1080 with xp 5, yp 2, xs 1, ys 1 this gives Rect(960, 216, 108, 108);
				// center then moves it to (906, 162).
				textur.pixelInset = new Rect (screenx * xp, screeny * yp, screeny * xs, screeny * ys);
				if (center == true)
					textur.pixelInset = new Rect (screenx * xp - (textur.pixelInset.width / 2), screeny * yp - (textur.pixelInset.height / 2), screeny * xs, screeny * ys);
			} else {
				textur.pixelInset = new Rect (screenx * xp, screeny * yp, screenx * xs, screeny * ys);
				if (center == true)
					textur.pixelInset = new Rect (screenx * xp - (textur.pixelInset.width / 2), screeny * yp - (textur.pixelInset.height / 2), screenx * xs, screeny * ys);
			}
		} else {
			// Without update_pos the inset keeps its own place: with center on it is shifted by half
			// its size once, in the first frame.
			if (center == true && centered == false) {
				textur.pixelInset = new Rect (textur.pixelInset.x - (textur.pixelInset.width / 2), (textur.pixelInset.y - (textur.pixelInset.height / 2)), textur.pixelInset.width, textur.pixelInset.height);
				centered = true;
			}
			
			// Position is kept, but width and height still follow the screen size every frame.
			if (fixedsize == true) {
				textur.pixelInset = new Rect (textur.pixelInset.x, textur.pixelInset.y, (screeny * xs), (textur.pixelInset.height));
				textur.pixelInset = new Rect (textur.pixelInset.x, textur.pixelInset.y, textur.pixelInset.width, (screeny * ys));
			} else {
				textur.pixelInset = new Rect (textur.pixelInset.x, textur.pixelInset.y, (screenx * xs), (textur.pixelInset.height));
				textur.pixelInset = new Rect (textur.pixelInset.x, textur.pixelInset.y, textur.pixelInset.width, (screeny * ys));
			}
		}
		
		
		if (After_Click == true) {
			Touch[] touches = Input.touches;
			for (int z = 0; z < touches.Length; z++)
					if (textur.HitTest (touches [z].position) == true && touches [z].phase == TouchPhase.Began) {
						if (ads != null && needAd == true) {
							if (admob == true)
								ads.SendMessage ("ShowAtNextLevel", SendMessageOptions.DontRequireReceiver);
							if (Unityads == true)
								ads.SendMessage ("ShowUnityAds", SendMessageOptions.DontRequireReceiver);
							if (Leadbolt == true)
								ads.SendMessage ("ShowLeadbolt", SendMessageOptions.DontRequireReceiver);
						}
					}
			
		}
		
	}
	
	public virtual void Main ()
	{
	}

}
