/*
 * A trigger zone that pins the current camera's position to target while the Player-tagged
 * collider is inside, and releases it on exit.
 */
using UnityEngine;

public class FixedCameraPositionZone : MonoBehaviour {
    public Transform target;

    void OnTriggerEnter(Collider other) {
        if (other.tag == "Player") {
            ThirdPersonCamera.Current.FixLookPosition(target.position);
        }
    }

    void OnTriggerExit(Collider other) {
        if (other.tag == "Player") {
            ThirdPersonCamera.Current.ReleaseLookPosition();
        }
    }

    /// <summary>
    /// In the editor, draws an icon at the zone and a line to the position the camera will be
    /// pinned to.
    /// </summary>
    void OnDrawGizmos() {
        Gizmos.DrawIcon(transform.position, "camera-fixed-position-zone.png");
        Gizmos.DrawLine(transform.position, target.position);
    }
}
