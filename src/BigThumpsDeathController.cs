/*
 * Plays the death animation and sound, stops the AI's coroutines, waits two seconds, spawns
 * LuckyShlarm at the body's position, then destroys the GameObject.
 */
using UnityEngine;
using System.Collections;

public class BigThumpsDeathController : DeathController {
    public BigThumpsAnimationController animationController;
    public AudioSource source;
    public SoundProvider DeathSoundProvider; 

    public override IEnumerator Die() {
        animationController.Die();
        DeathSoundProvider.PlayIntoSource(source);
        // Stopping the AI's coroutines keeps it from moving or attacking during the two-second
        // wait.
        GetComponent<EnemyAI>().StopAllCoroutines();
        yield return new WaitForSeconds(2);
        LuckyShlarm.At(transform.position);
        Destroy(gameObject);
    }
}
