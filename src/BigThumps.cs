/*
 * An Enemy that, at spawn, gets a weapon from WeaponProvider at its own position and picks it up
 * into its hand. Damage reactions are forwarded to its action controller.
 */
using UnityEngine;
using System.Collections;

public class BigThumps : Enemy {
    public BigThumpsActionController actions;
    public Transform hand;
    public Weapon weapon;

    public override IEnumerator OnSpawn() {
        weapon = WeaponProvider.Instance.GetWeapon(transform.position);
        weapon.Pickup(hand);
        yield break;
    }

    public override void OnTakeDamage() {
        actions.TakeDamage();
    } 
}
