/*
 * Music player that survives scene loads. After MusicPlay sets play, every scene load starts a
 * random clip from music, until MusicStop clears the flag.
 */
using UnityEngine;

public class music_changer : MonoBehaviour
{
 	
 	public AudioClip[] music;
 	
 	AudioSource aud;
 	
 	bool play;
    void  Awake ()
    {
    	aud = GetComponent<AudioSource>();
    	DontDestroyOnLoad(gameObject);
    }

    void  OnLevelWasLoaded ()
    {
    	if (play)
    	{
    		aud.Stop();
    		// Random.Range with ints excludes the max, so any clip index can be picked.
    		aud.clip = music[Random.Range(0, music.Length)];
    		aud.Play();
    	}
    }

    void  MusicPlay ()
    {
    	play = true;
    	aud.Stop();
    	aud.clip = music[Random.Range(0, music.Length)];
    	aud.Play();
    }


    void  MusicStop ()
    {
    	aud.Stop();
    	play = false;
    }
}
