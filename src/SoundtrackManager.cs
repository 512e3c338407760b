/*
 * Plays looping music and sound effects through one persistent instance loaded from the
 * "Soundtrack Manager" prefab. Smear and Restore move the mixer between two snapshots.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SoundtrackManager: MonoBehaviour {
    private static SoundtrackManager _instance;

    public static SoundtrackManager Instance {
        get {
            if(_instance == null) {
                // The object is created on first access and kept across scene loads, so the music
                // continues through scene changes.
                var obj = Instantiate(Resources.Load<GameObject>("Soundtrack Manager"));
                DontDestroyOnLoad(obj);
                _instance = obj.GetComponent<SoundtrackManager>();
            }
            return _instance;
        }
    }

    public AudioSource soundtrackSource;
    public AudioSource soundeffectSource;
    public AudioMixer soundtrackMixer;
    public AudioMixerSnapshot normalState, stopTrack;

    public static void PlayTrack(AudioClip track) {
        Instance.soundtrackSource.clip = track;
        Instance.soundtrackSource.loop = true;
        Instance.soundtrackSource.Play();
    }

    public static void Smear() {
        // The mixer moves fully, with weight 1, to the stopTrack snapshot over 0.3 seconds.
        // Restore does the reverse to normalState.
        Instance.soundtrackMixer.TransitionToSnapshots(new[]{Instance.stopTrack}, new float[]{1}, 0.3f);
    }

    public static void Restore() {
        Instance.soundtrackMixer.TransitionToSnapshots(new[]{Instance.normalState}, new float[]{1}, 0.3f);
    }

    public static void PlayOneShot(AudioClip clip) {
        // PlayOneShot lets effects overlap on one source without replacing its clip.
        Instance.soundeffectSource.PlayOneShot(clip);
    }
}
