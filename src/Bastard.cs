/*
 * An Enemy that starts its idle clip looping on its audio source at spawn, and plays a hit sound
 * into that same source whenever it takes damage.
 */
using UnityEngine;
using System.Collections;

public class Bastard : Enemy {
    public AudioClip idleloop;
    public SoundProvider hitSounds;

    public override IEnumerator OnSpawn() {
        source.clip = idleloop;
        source.loop = true;
        source.Play();
        yield return null;
    }

    public override void OnTakeDamage() {
        hitSounds.PlayIntoSource(source);
    }
}
