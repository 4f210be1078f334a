/*
 * Runs a three-reel slot machine. Spin charges 10 coins in PlayerPrefs, decides whether and what
 * the player wins, and animates the reels so they land on angles matching that result. It then
 * pays out. Awake caches the reels and their still texture, and CanPlay and Close set opened. Spin
 * runs only while opened and can_game are both true; can_game stays false for the whole spin, so a
 * second call during a spin does nothing. The GUI-tagged object hears of coin changes, shortfalls
 * and wins by SendMessage.
 */
using UnityEngine;
using System.Collections;

public class slots : MonoBehaviour {

	GameObject wheel1, wheel2, wheel3,handle;
	public Texture role_wheel;
	/// <summary>
	/// The still reel texture, read from wheel1 in Awake. It is put back on each reel as it stops,
	/// and role_wheel is shown while the reels turn.
	/// </summary>
	Texture normal_wheel;
	int rnd;
	/// <summary>
	/// Chance out of 100 that a spin wins; big_win and med_win are thresholds on a second roll, not
	/// separate chances.
	/// </summary>
	public int win_percent = 20;
	public int big_win = 2; // in percents
	public int med_win = 10;
	/// <summary>
	/// Final reel angles in degrees, multiples of 40. They are chosen before the animation and
	/// applied as each reel stops.
	/// </summary>
	int wheel1_ang, wheel2_ang, wheel3_ang;
	bool opened;
	bool can_game=true;
	public AudioClip start_game, baraban_role, baraban_stop;
	public AudioClip win_sound;
	public int role_c=3;
	Animation hingle_anim;
	AudioSource aud;
	GameObject mainGUI;
	bool wins;
	/// <summary>
	/// Payout of the current win; -1 makes the payout set the landrov key instead of adding coins.
	/// </summary>
	int prise;


	/// <summary>
	/// Each named child is dereferenced at once, so hingle, wheel1, wheel2 and wheel3, each with a
	/// baraban child, must exist under this object.
	/// </summary>
	void Awake () {
		mainGUI = GameObject.FindGameObjectWithTag ("GUI");
		hingle_anim = transform.Find ("hingle").GetComponent<Animation> ();
		aud = GetComponent<AudioSource>();
		wheel1 = transform.Find ("wheel1").gameObject;
		wheel2 = transform.Find ("wheel2").gameObject;
		wheel3 = transform.Find ("wheel3").gameObject;
		normal_wheel = wheel1.transform.Find ("baraban").GetComponent<Renderer> ().material.mainTexture;
	}

	void Update () {
	

	}

	/// <summary>
	/// Accepts spins only half a second after this starts; Close clears opened again.
	/// </summary>
	IEnumerator CanPlay()
	{
		yield return new WaitForSeconds (0.5f);
		opened = true;
	}

	void Close()
	{
		opened = false;
	}

	IEnumerator spin()
	{
		if(can_game&&opened)
		{
			// A spin costs 10 coins; with fewer, needCoins is sent and nothing is charged.
			if(PlayerPrefs.GetInt("coins")>=10)
			{
				can_game = false;
				PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins")-10);
				mainGUI.SendMessage("UpdateCoins", SendMessageOptions.DontRequireReceiver);
				// Integer Random.Range excludes its top, so rnd is 0 to 99, and a spin wins when
				// rnd is below win_percent: with 20, that is 20 in 100.
				rnd = Random.Range(0,100);
				print(rnd);
				hingle_anim.Play();
				aud.PlayOneShot(start_game);
				// The reel loop audio starts only after the start sound has finished.
				yield return new WaitForSeconds(start_game.length);
				aud.Play();
				if(rnd<win_percent)
				{
					wins = true;
					// The second roll picks the tier: up to big_win is big, up to med_win is
					// medium, and above that is small. With the defaults 2 and 10 that is 3, 8 and
					// 89 in 100. A big or medium win rolls once more for one of its three prizes.
					rnd = Random.Range(0,100); // for big win chance
					print("second"+rnd);
					print("win");
					if(rnd<=big_win)
					{
						// Splits 0 to 99 into 0 to 33, 34 to 66 and 67 to 99, that is 34, 33 and
						// 33 in 100.
						rnd = Random.Range(0,100);
						if(rnd<=33)
						{
							wheel1_ang = 120;
							wheel2_ang = 120;
							wheel3_ang = 120;
							prise = 250;
						}
						if(rnd>33&&rnd<=66)
						{
							wheel1_ang = 80;
							wheel2_ang = 80;
							wheel3_ang = 80;
							prise = 500;
						}
						if(rnd>66)
						{
							// The -1 prize is paid by setting the landrov key rather than adding
							// coins.
							wheel1_ang = 40;
							wheel2_ang = 40;
							wheel3_ang = 40;
							prise = -1; //landrover
						}
					}
					else if(rnd>big_win&&rnd<=med_win)
					{
						rnd = Random.Range(0,100);
						if(rnd<=33)
						{
							wheel1_ang = 160;
							wheel2_ang = 160;
							wheel3_ang = 160;
							prise = 125;
						}
						if(rnd>33&&rnd<=66)
						{
							wheel1_ang = 200;
							wheel2_ang = 200;
							wheel3_ang = 200;
							prise = 100;
						}
						if(rnd>66)
						{
							wheel1_ang = 240;
							wheel2_ang = 240;
							wheel3_ang = 240;
							prise = 75;
						}
					}
					else if(rnd>med_win)
					{
						// This tier reuses the second roll instead of drawing again, so with
						// med_win 10, rnd is 11 to 99. Then 11 to 33 pays 10, 34 to 66 pays 25,
						// and 67 to 99 pays 50.
						if(rnd<=33)
						{
							wheel1_ang = 0;
							wheel2_ang = 0;
							wheel3_ang = 0;
							prise = 10;
						}
						if(rnd>33&&rnd<=66)
						{
							wheel1_ang = 320;
							wheel2_ang = 320;
							wheel3_ang = 320;
							prise = 25;
						}
						if(rnd>66)
						{
							wheel1_ang = 280;
							wheel2_ang = 280;
							wheel3_ang = 280;
							prise = 50;
						}
					}
				}
				else
				{
					wins = false;
					// Random.Range(0,9) gives 0 to 8, so each reel lands on one of nine 40-degree
					// steps from 0 to 320.
					wheel1_ang = Random.Range(0,9)*40;
					wheel2_ang = Random.Range(0,9)*40;
					wheel3_ang = Random.Range(0,9)*40;
					// A losing spin must not show three matching reels, so a triple is broken by
					// moving the third reel one step on.
					if(wheel1_ang==wheel2_ang && wheel1_ang==wheel3_ang && wheel2_ang==wheel1_ang)
					{
						print("error");
						wheel3_ang+=40;
					}
				}
				// Shows the moving texture on all three reels; each reel gets its still texture
				// back as it stops.
				wheel1.transform.Find ("baraban").GetComponent<Renderer> ().material.mainTexture = role_wheel;
				wheel2.transform.Find ("baraban").GetComponent<Renderer> ().material.mainTexture = role_wheel;
				wheel3.transform.Find ("baraban").GetComponent<Renderer> ().material.mainTexture = role_wheel;

				// With role_c 3, pass 0 is a free spin, pass 1 matches neither branch, and pass 2
				// stops the reels. Each extra role_c adds one more free spin before them.
				for (int i=0; i<role_c; i++)
				{

					if (i<role_c-2)
					{
						// Each step adds a, which grows by 5 up to 360 over 73 steps, so the reels
						// turn ever faster. WaitForSeconds resumes no sooner than the next frame,
						// so each step lasts at least a frame.
						for(int a=0; a<360+1; a+=5)
						{
							wheel1.transform.eulerAngles += new Vector3(a,0,0);
							wheel2.transform.eulerAngles += new Vector3(a,0,0);
							wheel3.transform.eulerAngles += new Vector3(a,0,0);
							yield return new WaitForSeconds(0.001f);
						}
					}
			
					if (i==role_c-1)
					{
						// The reels stop in turn as a reaches 100, 200 and 300. Each keeps turning
						// below its mark, then snaps to its chosen angle, gets its still texture
						// back and plays the stop sound. The loop audio ends with the third reel.
						for(int a=0; a<360+1; a+=5)
						{
							if(a<100)
								wheel1.transform.eulerAngles += new Vector3(a,0,0);
							if(a==100)
							{
								print("StopCoroutine");
								wheel1.transform.eulerAngles = new Vector3(wheel1_ang,0,0);
								wheel1.transform.Find("baraban").GetComponent<Renderer>().material.mainTexture = normal_wheel;
								aud.PlayOneShot(baraban_stop);
							}
							if(a<200)
								wheel2.transform.eulerAngles += new Vector3(a,0,0);
							if(a==200)
							{
								wheel2.transform.eulerAngles = new Vector3(wheel2_ang,0,0);
								wheel2.transform.Find("baraban").GetComponent<Renderer>().material.mainTexture = normal_wheel;
								aud.PlayOneShot(baraban_stop);
							}
							if(a<300)
								wheel3.transform.eulerAngles += new Vector3(a,0,0);
							if(a==300)
							{
								wheel3.transform.eulerAngles = new Vector3(wheel3_ang,0,0);
								wheel3.transform.Find("baraban").GetComponent<Renderer>().material.mainTexture = normal_wheel;
								aud.Stop();
								aud.PlayOneShot(baraban_stop);
							}
							yield return new WaitForSeconds(0.001f);
						}
					}
				}
				// Spinning is allowed again only after the whole animation has ended.
				can_game = true;
			}
			else
			{
				wins = false;
				mainGUI.SendMessage("needCoins", SendMessageOptions.DontRequireReceiver);
			}
			// Payout comes after the reels stop; wins is false when coins were short, so nothing
			// is paid then.
			if(wins)
			{
				aud.PlayOneShot(win_sound);
				if(prise>0)
				{
					PlayerPrefs.SetInt("coins",PlayerPrefs.GetInt("coins")+prise); 
				}
				else
				{
					PlayerPrefs.SetInt("landrov",1); 
				}
				// The GUI receives the prize amount, including -1.
				mainGUI.SendMessage("AutomatWin", prise, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
