/*
 * Each AILoop pass chooses one move. Within 4 units of the player it either sidesteps randomly or
 * charges. Farther away, if it can see the player, it steps toward a jittered point near the
 * player.
 */
using UnityEngine;
using System.Collections;
using Vector3PlaneExtensions;

public class BastardAI : EnemyAI  {
    public BastardActionController actionController;

    void Start() {
        actionController = GetComponent<BastardActionController>();
    }

    protected override IEnumerator AILoop() {
        if (Vector3.Distance(transform.position, enemy.Player.position) < 4) {
            if (Random.value > 0.5f) {
                yield return new WaitForSeconds(0.1f);
                // The random direction is flattened to the ground plane, so the sidestep target
                // lies at most one unit away horizontally.
                yield return MoveTo(transform.position + Random.onUnitSphere.xz());
            } else {
                yield return actionController.HurlSelfAtPlayer();
            }
        }
        else if (enemy.CanSeePlayer()) {
            // The target is offset by up to 3 units, so it approaches near the player rather than
            // exactly onto them.
            yield return StepTowards(enemy.Player.position + Random.onUnitSphere.xz() * 3f);
        }
    }
}
