/*
 * Holds the step, hit and howl clips; Instance looks up the object tagged GameController on every
 * call.
 */
using UnityEngine;

public class SoundController : MonoBehaviour {

	public AudioClip[] stepSounds;
	public AudioClip[] hitSounds;
    public AudioClip[] howlSounds;

    public static SoundController Instance()
    {
        return GameObject.FindWithTag(Tags.GameController).GetComponent<SoundController>();
    }
	
}
