using UnityEngine;
using System.Collections;

/// <summary>
/// Ends a dead enemy; the base one removes it at once.
/// </summary>
public class DeathController : MonoBehaviour {
    public virtual IEnumerator Die() {
        Destroy(gameObject);
        yield break;
    }
}
