/*
 * Each frame it feeds the controller's speed to the Animator and turns the model toward its
 * horizontal movement. DoCharge, DoAttack and DoBite each play a named state directly.
 */
using UnityEngine;
using Vector3PlaneExtensions;

public class BastardAnimationController : MonoBehaviour {
    public CharacterController controller;
    public Animator animator;
    public Enemy enemy;

    public void Update() {
        // With no controller assigned, Update does nothing.
        if (controller == null) return;
        animator.SetFloat("Speed", controller.velocity.magnitude);
        // The small threshold avoids LookRotation on a near-zero vector when standing still.
        if (controller.velocity.xz().magnitude > 0.01f) {
            transform.rotation = Quaternion.LookRotation(controller.velocity.xz());
        }
    }

    public void DoCharge() {
        animator.Play("Charge");
    }

    public void DoAttack() {
        animator.Play("attack");
    }

    public void DoBite() {
        animator.Play("Bite");
    }
}
