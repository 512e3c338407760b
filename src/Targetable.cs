using UnityEngine;

/// <summary>
/// Marks what the player's attack may hit; a dead enemy loses it.
/// </summary>
public class Targetable : MonoBehaviour {
}
