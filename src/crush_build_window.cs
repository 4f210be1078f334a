using UnityEngine;
using System;
[Serializable]
public class crush_build_window : MonoBehaviour
{
	public GameObject[] objs;
	public ParticleEmitter[] effect;
	
	private AudioSource aud;
	
	public void Awake () {
		// присваиваем звук исходя из эффекта
		aud = effect[0].GetComponent<AudioSource>();
	}
	/// <summary>
	/// The sound plays on any trigger entry. Only a root named carOrigin destroys objs, and effect
	/// must be at least as long as objs.
	/// </summary>
	public virtual void OnTriggerEnter ( Collider other ) {
		
		// проигрываем звук
		aud.Play();
		// если название объекта carOrigin
		if(other.transform.root.gameObject.name=="carOrigin")
		{
			// для каждого объекта массива
			for(var i=0;i<=objs.Length-1;i++)
			{
				// включаем эмиттер
				effect[i].emit=true;
				// удаляем объект
				Destroy(objs[i]);
			}
			
		}
	}
	public virtual void Main () {
	}
}
