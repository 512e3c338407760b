/*
 * Runs the charge attack as a coroutine that the AI yields on. It faces the player, flickers and
 * shakes for one second, then dashes toward a point 5 units ahead over 0.3 seconds. During the
 * dash it has contact damage on and player collisions off, and it resets both when the dash
 * completes.
 */
using UnityEngine;
using System.Collections;
using Vector3PlaneExtensions;

public class BastardActionController : MonoBehaviour {
    /// <summary>
    /// Looks up Enemy on the same GameObject on first access and caches it for later calls.
    /// </summary>
    public Enemy enemy {
        get {
            if (_enemy == null) {
                _enemy = GetComponent<Enemy>();
            }
            return _enemy;
        }
    }
    private Enemy _enemy;
    public BastardAnimationController anim;

    public IEnumerator HurlSelfAtPlayer() {
        anim.DoCharge();
        // Aims on the horizontal plane only, so the model doesn't tilt when the player is higher
        // or lower.
        transform.rotation = Quaternion.LookRotation((enemy.Player.position - transform.position).xz());
        yield return enemy.FlickerAndShake(1f);
        enemy.damagePlayerOnContact = true;
        float progress = 0;
        float duration = 0.3f;
        enemy.DisablePlayerCollisions();
        bool hasDoneDamage = false;
        anim.DoAttack();
        // The end point is 5 units from the start, toward where the player was when the dash
        // began. For example, a player 2 units away puts the end 3 units beyond them.
        Vector3 desiredEndPosition = transform.position + (enemy.Player.position - transform.position).xz().normalized * 5f;
        Vector3 startPosition = transform.position;
        while(progress < duration) {
            if (enemy.dead) {
                yield break;
            }
            progress += Time.deltaTime;
            // Computes the position from start, end and progress each frame, then moves by the
            // difference, so the CharacterController can still stop the dash against walls.
            Vector3 newPosition = Vector3FX.Sinerp(startPosition, desiredEndPosition, progress / duration);
            enemy.controller.Move(newPosition - transform.position);
            // Once any overlap has found the player, later frames skip the check, so one dash
            // damages only in a single frame.
            if (!hasDoneDamage) {
                Collider[] cols = Physics.OverlapSphere(transform.position, 1f);
                foreach (Collider col in cols) {
                    if (col.tag == "Player") {
                        col.gameObject.GetComponent<CharacterActionController>().TakeDamage(transform.position);
                        hasDoneDamage = true;
                    }
                }
            }
            yield return null;
        }
        enemy.damagePlayerOnContact = false;
        enemy.EnablePlayerCollisions();
    }
}
