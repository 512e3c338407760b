/*
 * A trigger pickup: a Player-tagged collider entering it adds one coin and destroys it; At spawns
 * one from Resources.
 */
using UnityEngine;

public class Coin : MonoBehaviour {
    void OnTriggerEnter(Collider col) {
        if (col.tag == "Player") {
            PlayerStatsManager.Coins++;
            Destroy(gameObject);
        }
    }

    public static void At(Vector3 position) {
        Instantiate(Resources.Load<GameObject>("Coin"), position, Quaternion.identity);
    }
}
