using UnityEngine;

public class HowlAnimationSound : MonoBehaviour
{
    /// <summary>
    /// Meant to be called by name from an animation event; it plays a random howl clip at this
    /// object's position.
    /// </summary>
    void HowlAnimation()
    {
        AudioSource.PlayClipAtPoint(SoundController.Instance().howlSounds[Random.Range(0, SoundController.Instance().howlSounds.Length)], transform.position);
    }
}
