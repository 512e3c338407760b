using UnityEngine;

/// <summary>
/// A ground smash: hurts every player within 3 units when it lands.
/// </summary>
public class Smash : MonoBehaviour {
    void Start() {
        Collider[] cols = Physics.OverlapSphere(transform.position, 3f);
        foreach (Collider col in cols) {
            if (col.tag == "Player") {
                col.GetComponent<CharacterActionController>().TakeDamage(transform.position);
            }
        }
    }

    public static void At(Vector3 position) {
        Instantiate(Resources.Load<GameObject>("Smash"), position, Quaternion.identity);
    }
}
