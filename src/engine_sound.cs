/*
 * Plays an engine loop whose clip and pitch follow the rpm of the sibling WheelCollider "wheel4".
 * gears_ratio holds ascending rpm bounds, and clip i plays between bounds i and i+1. StopControl
 * halts updates and stops the audio after the frame ends.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class engine_sound : MonoBehaviour
{
	public AudioClip[] sounds_engine;

	public float[] gears_ratio;

	private float cur_rpm;

	public float max_rpm;

	private WheelCollider wheel;

	private AudioSource aud;

	private float sound_pitch;

	private WheelHit ghit;

	private bool can_sound = true;

	public virtual void Awake()
	{
		wheel = transform.parent.Find("wheel4").GetComponent<WheelCollider>();
		aud = GetComponent<AudioSource>();
	}

	public virtual IEnumerator StopControl()
	{
		print("STOP ENGINE SOUND");
		can_sound = false;
		yield return new WaitForEndOfFrame();
		aud.Stop();
	}

	public virtual void Update()
	{
		if (can_sound)
		{
			cur_rpm = Mathf.Abs(wheel.rpm);
			if (!(cur_rpm <= max_rpm))
			{
				cur_rpm = max_rpm;
			}
			for (int i = 0; i < gears_ratio.Length - 1; i++)
			{
				// An rpm at or above the last bound matches no band, so the clip and pitch stay as
				// last set.
				if (!(cur_rpm < gears_ratio[i]) && !(cur_rpm >= gears_ratio[i + 1]))
				{
					aud.clip = sounds_engine[i];
					// For bounds 0 and 1000 and rpm 500, sound_pitch is 50, so the pitch is 1 +
					// 50/150 ≈ 1.33.
					sound_pitch = (cur_rpm - gears_ratio[i]) / ((gears_ratio[i + 1] - gears_ratio[i]) / 100f);
					aud.pitch = 1f + sound_pitch / 150f;
				}
			}
			if (!aud.isPlaying)
			{
				aud.Play();
			}
		}
	}
}
