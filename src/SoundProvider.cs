using UnityEngine;

public class SoundProvider : MonoBehaviour {
    public AudioClip[] clips;

    /// <summary>
    /// Plays one of the clips, picked at random, as a one-shot.
    /// </summary>
    public void PlayIntoSource(AudioSource source) {
        source.PlayOneShot(clips[Random.Range(0, clips.Length)]);
    }
}
