/*
 * Plays one sound from the provider into the source each time Footstep is called.
 */
using UnityEngine;

public class FootstepSoundPlayer : MonoBehaviour {
    public AudioSource source;
    public SoundProvider provider;
    public void Footstep() {
        provider.PlayIntoSource(source);
    }
}
