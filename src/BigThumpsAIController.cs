/*
 * One AILoop pass chooses between wandering, chasing a player it has lost sight of, and engaging a
 * visible player within 10 units, then sets blocking by distance. isChasingPlayer carries state
 * between passes. It is set while closing in, and is cleared when a MoveTo toward the player ends
 * without sight.
 */
using UnityEngine;
using System.Collections;
using Vector3PlaneExtensions;

public class BigThumpsAIController : EnemyAI {
    private Vector3 wanderPoint;
    public BigThumpsActionController actionController;
    private bool isChasingPlayer;
    public AudioSource source;
    public SoundProvider IdleSoundProvider;
    public SoundProvider AlertSoundProvider;

    protected override IEnumerator AILoop() {
        if (!enemy.CanSeePlayer() && !isChasingPlayer) {
            actionController.BecomeDocile();
            actionController.MoveTowards(wanderPoint);
            // About 1% of passes pick a new wander point within 3 units, flattened. Until the
            // first pick, wanderPoint is the world origin.
            if (Random.value < 0.01f) {
                wanderPoint = (transform.position + Random.insideUnitSphere * 3).xz();
            }
            if (Random.value < 0.01f) {
                IdleSoundProvider.PlayIntoSource(source);
                actionController.TakeALook();
            }
        }
        if (!enemy.CanSeePlayer() && isChasingPlayer) {
            // The AI waits here until MoveTo finishes, then rechecks sight to decide whether to
            // keep chasing.
            yield return MoveTo(enemy.Player.position);
            isChasingPlayer = enemy.CanSeePlayer();
        }
        if (enemy.CanSeePlayer() && Vector3.Distance(transform.position, enemy.Player.position) < 10f) {
            actionController.BecomeAggressive();
            if (Vector3.Distance(transform.position, enemy.Player.position) > 3f) {
                isChasingPlayer = true;
                actionController.MoveTowards(enemy.Player.position);
                // Throw is rare, at 0.1% per pass. When it happens, the loop waits for the whole
                // throw.
                if (Random.value < 0.001f) yield return actionController.Throw();
            }
            else {
                if (Random.value < 0.1f) yield return actionController.Attack();
            }
        }
        // Blocking depends only on distance, not sight, so it is set again on the pass after an
        // Attack cleared it.
        if (Vector3.Distance(transform.position, enemy.Player.position) < 3f) {
            actionController.Block();
        }
        else {
            actionController.Unblock();
        }
        yield return null;
    }
}
