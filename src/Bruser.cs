/*
 * An Enemy with a wander routine, a laser and a ground smash, each a coroutine for BruserAI to
 * yield on. attacking and updateRotation are shared flags. Attacks set them to hold facing toward
 * the player and suppress hit reactions, then restore them at the end. OnUpdate drives the run
 * animation and eases facing toward movement.
 */
using UnityEngine;
using System.Collections;
using Vector3PlaneExtensions;

public class Bruser : Enemy {
    public Animator animator;
    public AudioClip smashSound;
    public bool attacking;
    public Transform laserSource;
    public bool updateRotation = true;

    public IEnumerator wanderToNewZone() {
        float progress = 0;
        float duration = Random.Range(1f,2f);
        // The target is 10 units from the flattened current position, in a random horizontal
        // direction.
        Vector3 newZone = transform.position.xz() + Random.onUnitSphere.xz().normalized * 10f;
        while(progress < duration) {
            progress += Time.deltaTime;
            // Seeing the player ends the wander early, so the next AI pass can react.
            if (CanSeePlayer()) break;
            MoveTowards(newZone);
            yield return null;
        }
    }

    public override void OnUpdate() {
        animator.SetFloat("Speed", controller.velocity.xz().magnitude);
        // Slerp by 0.2 each frame eases facing toward movement. It is skipped while an attack
        // holds the facing.
        if (controller.velocity.xz().magnitude > 0.01f && updateRotation)
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(controller.velocity.xz()), 0.2f);
    }

    public IEnumerator DoLaser() {
        // The layer is Ignore Raycast for the two-second laser and is set to Characters afterward.
        gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        attacking = true;
        updateRotation = false;
        transform.rotation = Quaternion.LookRotation((Player.position - transform.position).xz().normalized);
        animator.Play("Charge Laser");
        // Aims at the centre of the player's collider bounds as they are now. The laser is stopped
        // after two seconds.
        Laser laser = Laser.Create(laserSource, Player.GetComponent<Collider>().bounds.center);
        yield return new WaitForSeconds(2);
        laser.Stop();
        updateRotation = true;
        attacking = false;
        gameObject.layer = LayerMask.NameToLayer("Characters");
    }

    public IEnumerator DoSmash() {
        attacking = true;
        updateRotation = false;
        transform.rotation = Quaternion.LookRotation((Player.position - transform.position).xz().normalized);
        animator.Play("Charge Smash");
        // A 1.8 s wind-up comes before the sound, camera shake and twist, and Smash effect. Then a
        // 1 s recovery runs before the flags are restored.
        yield return new WaitForSeconds(1.8f);
        SoundtrackManager.PlayOneShot(smashSound);
        CameraFX.Shake(2f);
        CameraFX.Twist(30f);
        Smash.At(transform.position);
        yield return new WaitForSeconds(1f);
        updateRotation = true;
        attacking = false;
    }

    public override void OnTakeDamage() {
        // No hit reaction plays while an attack runs, so the attack animation continues.
        if (attacking) return;
        string[] candidates = new string[] {"Hit", "Hit2"};
        // Layer 0 at normalized time 0 restarts the chosen hit state even if it is already
        // playing.
        animator.Play(candidates[Random.Range(0, candidates.Length)], 0, 0);
    }
}
