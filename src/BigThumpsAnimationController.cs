/*
 * Wraps the Animator for BigThumps. Action methods play named states or set parameters. Update
 * feeds horizontal speed and the aggressive flag every frame and turns the model toward its
 * horizontal velocity.
 */
using UnityEngine;
using Vector3PlaneExtensions;

public class BigThumpsAnimationController : MonoBehaviour {
    public Animator animator;
    public bool aggressive;
    public Enemy enemy;
    public bool updateLookRotation = true;

    public void StartBlocking() {
        animator.SetBool("Blocking", true);
    }

    public void StopBlocking() {
        animator.SetBool("Blocking", false);
    }

    public void TakeALook() {
        animator.SetTrigger("Take a Look");
    }

    public void Charge() {
        // Snaps to face the player horizontally before the charge animation starts.
        transform.rotation = Quaternion.LookRotation((enemy.Player.position - transform.position).xz());
        animator.Play("Charge");
    }

    public void Attack() {
        animator.Play("Attack");
    }

    public void Throw() {
        // Throw plays the same state as Attack.
        animator.Play("Attack");
    }

    public void Die() {
        animator.Play("Death");
    }

    public void TakeDamage() {
        string[] candidates = new string[2] { "Hit", "Hit too" };
        // The int overload of Random.Range excludes its upper bound, so indices 0 and 1 are
        // equally likely.
        animator.Play(candidates[Random.Range(0, candidates.Length)]);
    }

    public void Update() {
        animator.SetFloat("Speed", enemy.controller.velocity.xz().magnitude);
        animator.SetBool("Aggressive", aggressive);
        // Below 0.1 the facing is left unchanged, which avoids LookRotation on a near-zero vector.
        if (enemy.controller.velocity.xz().magnitude > 0.1f) {
            transform.rotation = Quaternion.LookRotation(enemy.controller.velocity.xz());
        }
    }
}
