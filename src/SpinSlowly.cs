/*
 * Rotates the object each frame by a small random rotation chosen at start.
 */
using UnityEngine;

public class SpinSlowly : MonoBehaviour {
    Vector3 spinVector;

    void Start() {
        // Each Euler component is within ±0.3 degrees per frame, so the speed depends on frame
        // rate.
        spinVector = Random.insideUnitSphere * 0.3f;
    }

    void Update() {
        transform.rotation *= Quaternion.Euler(spinVector);
    }
}
