/*
 * Waits 0.2 seconds after Awake, then loads the scene named "menu".
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class initload : MonoBehaviour
{
	public virtual void Awake()
	{
		StartCoroutine("load");
	}

	public virtual IEnumerator load()
	{
		yield return new WaitForSeconds(0.2f);
		Application.LoadLevel("menu");
	}
}
