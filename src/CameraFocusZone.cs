/*
 * A trigger zone that makes the current ThirdPersonCamera focus on target while a Player-tagged
 * collider is inside, and stop focusing on exit.
 */
using UnityEngine;

public class CameraFocusZone : MonoBehaviour {
    public Transform target;

    void OnTriggerEnter(Collider other) {
        if (other.tag == "Player") {
            ThirdPersonCamera.Current.FocusOn(target.position);
        }
    }

    void OnTriggerExit(Collider other) {
        if (other.tag == "Player") {
            ThirdPersonCamera.Current.StopFocusing();
        }
    }
}
