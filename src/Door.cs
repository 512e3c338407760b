using UnityEngine;

/// <summary>
/// Starts open. Its trigger tells the room when the player has walked through.
/// </summary>
public class Door : MonoBehaviour {
    public DungeonRoomController controller;
    public Collider blocker;

    public void Open() {
        blocker.enabled = false;
    }

    public void Close() {
        blocker.enabled = true;
    }

    void OnTriggerExit(Collider col) {
        // The room itself checks that the player ended up inside it.
        if (col.tag == "Player") {
            controller.PlayerEnteredRoom();
        }
    }
}
