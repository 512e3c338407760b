/*
 * Turns AI decisions into movement, animation, sound and damage for BigThumps. MoveTowards drives
 * movement by writing enemy.speed. Attack and Throw are coroutines the AI yields on, so their
 * waits pause the AI loop.
 */
using UnityEngine;
using System.Collections;
using Vector3PlaneExtensions;

public class BigThumpsActionController : MonoBehaviour {
    public Enemy enemy;
    public BigThumpsAnimationController animationController;
    public AudioSource source;
    public SoundProvider AttackSoundProvider;
    public SoundProvider ChargeSoundProvider;
    public SoundProvider HurtSoundProvider;

    public void MoveTowards(Vector3 point) {
        // Sets a horizontal direction scaled to 0.1. If the point is the current position, the
        // zero vector normalizes to zero and movement stops.
        enemy.speed = (point.xz() - transform.position.xz()).normalized * 0.1f;
    }

    public void BecomeAggressive() {
        animationController.aggressive = true;
    }

    public void BecomeDocile() {
        animationController.aggressive = false;
    }

    public void TakeALook() {
        animationController.TakeALook();
    }

    public void Block() {
        enemy.blocking = true;
        animationController.StartBlocking();
    }

    public void Unblock() {
        enemy.blocking = false;
        animationController.StopBlocking();
    }

    /// <summary>
    /// Faces the player and drops the block, winds up for 0.5 s, then lunges for 0.25 s while
    /// re-aiming each frame. It then makes one hit test and recovers for 1 s, about 1.75 s in all.
    /// </summary>
    public IEnumerator Attack() {
        transform.rotation = Quaternion.LookRotation((enemy.Player.position - transform.position).xz());
        enemy.blocking = false;
        animationController.StopBlocking();
        animationController.Charge();
        yield return new WaitForSeconds(0.5f);
        AttackSoundProvider.PlayIntoSource(source);
        transform.rotation = Quaternion.LookRotation((enemy.Player.position - transform.position).xz());
        animationController.Attack();
        float progress = 0;
        float duration = 0.25f;
        while (progress < duration) {
            progress += Time.deltaTime;
            MoveTowards(enemy.Player.position);
            yield return null;
            // Re-aims after the yield, so facing tracks the player's position in the new frame.
            transform.rotation = Quaternion.LookRotation((enemy.Player.position - transform.position).xz());
        }
        // Tests a sphere of radius 1 centred one unit in front, once and only after the lunge
        // ends.
        Collider[] cols = Physics.OverlapSphere(transform.position + transform.forward, 1f);
        foreach(Collider col in cols) {
            if (col.tag == "Player") {
                col.GetComponent<CharacterActionController>().TakeDamage(transform.position);
            }
        }
        yield return new WaitForSeconds(1f);
    }

    public void TakeDamage() {
        HurtSoundProvider.PlayIntoSource(source);
        animationController.TakeDamage();
    }

    public IEnumerator Throw() {
        // Without a weapon, for example after an earlier throw, this returns at once.
        if (GetComponent<BigThumps>().weapon == null) yield break;
        animationController.Throw();
        yield return new WaitForSeconds(0.5f);
        // Throws horizontally from the hand toward the player's current position, after a 0.5 s
        // wind-up.
        GetComponent<BigThumps>().weapon.Throw((enemy.Player.position - GetComponent<BigThumps>().hand.position).xz().normalized);
        // Clearing the field makes any later Throw exit at the check above.
        GetComponent<BigThumps>().weapon = null;
        yield return new WaitForSeconds(0.5f);
    }
}
