using UnityEngine;
using System.Collections;
using Vector3PlaneExtensions;

/// <summary>
/// The player's actions: the attack, taking hits, being staggered and picking weapons up.
/// </summary>
public class CharacterActionController : ThirdPersonController.Extender {
    public Transform hand;
    public FlickerController flicker;
    public float reach = 1.5f;
    public float knockback = 1f;

    bool immune;
    bool seized;
    float seizedUntil;

    public override void AfterControllerUpdate() {
        if (seized && Time.time >= seizedUntil) {
            thirdPersonController.ReleaseSeize(this);
            seized = false;
        }
        if (!seized && PlayerManager.Player.GetButtonDown("Attack")) {
            Attack();
        }
    }

    public override void OnSeize() {
        seized = true;
    }

    /// <summary>
    /// Hits every targetable enemy within reach in front of the player; those hurt are knocked back.
    /// </summary>
    void Attack() {
        Collider[] cols = Physics.OverlapSphere(transform.position + transform.forward, reach);
        foreach (Collider col in cols) {
            Enemy enemy = col.GetComponent<Enemy>();
            if (enemy != null && enemy.GetComponent<Targetable>() != null && enemy.Damage(1)) {
                enemy.Knockback((enemy.transform.position - transform.position).xz().normalized * knockback);
            }
        }
    }

    /// <summary>
    /// One health lost, then a second of immunity while the player flickers.
    /// </summary>
    public void TakeDamage(Vector3 from) {
        if (immune) return;
        PlayerStatsManager.Damage();
        StartCoroutine(immunity());
    }

    IEnumerator immunity() {
        immune = true;
        flicker.enable = true;
        yield return new WaitForSeconds(1);
        flicker.enable = false;
        immune = false;
    }

    /// <summary>
    /// A blocked blow seizes the controller for half a second, so the player cannot attack.
    /// </summary>
    public void Stagger(Vector3 from) {
        if (!seized) thirdPersonController.Seize(this);
        seizedUntil = Time.time + 0.5f;
    }

    public void Pickup(Weapon weapon) {
        weapon.Pickup(hand);
    }
}
