/*
 * Lets a part break loose once CollisionEnter receives a force above fors. It then broadcasts
 * AddDamage from the root, unparents the part and gives it a Rigidbody. A glass part can instead
 * be shattered by BreakeGlass, which spawns debris, plays a sound and destroys the part.
 */
using System;
using UnityEngine;

[Serializable]
public class joint : MonoBehaviour
{
	public float fors;

	public bool glass;

	public GameObject debris;

	public AudioClip glass_sound;

	private AudioSource aud;

	public virtual void Awake()
	{
		aud = GetComponentInParent<AudioSource>();
	}

	public virtual void NewForce(float f)
	{
		// Factors multiply the threshold, so repeated calls compound.
		fors *= f;
	}

	public virtual void BreakeGlass()
	{
		if (glass)
		{
			UnityEngine.Object.Instantiate(debris, transform.position, Quaternion.identity);
			aud.PlayOneShot(glass_sound);
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	public virtual void CollisionEnter(float force)
	{
		if (!(force <= fors))
		{
			transform.root.gameObject.BroadcastMessage("AddDamage", SendMessageOptions.DontRequireReceiver);
			transform.parent = null;
			gameObject.AddComponent(typeof(Rigidbody));
		}
	}
}
