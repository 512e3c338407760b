/*
 * Each AILoop pass does one of three things. If the player is visible and over 3 units away, it
 * moves to them, then fires a laser 10% of the time. Within 3 units it smashes 10% of the time.
 * Otherwise it wanders.
 */
using UnityEngine;
using System.Collections;

public class BruserAI : EnemyAI {
    public Bruser bruser {
        get {
            // An explicit cast, so it throws if enemy is not a Bruser.
            return (Bruser) enemy;
        }
    }

    protected override IEnumerator AILoop() {
        if (bruser.CanSeePlayer() && Vector3.Distance(enemy.Player.position, transform.position) > 3) {
            yield return MoveTo(enemy.Player.position);
            if (Random.value < 0.1f) yield return bruser.DoLaser();
        }
        else if (Vector3.Distance(enemy.Player.position, transform.position) < 3f) {
            if (Random.value < 0.1f) yield return bruser.DoSmash();
        }
        else {
            yield return bruser.wanderToNewZone();
        }
    }
}
