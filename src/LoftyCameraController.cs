/*
 * Follows the player at the offset captured in Start, easing position, rotation and field of view
 * each frame. When focus is set, the camera holds its position and instead turns and zooms toward
 * focus.
 */
using UnityEngine;

public class LoftyCameraController : MonoBehaviour {
		
		public static LoftyCameraController Current;
		
		Transform _player;
		public Transform Player {
			get {
				// The player is found by tag once and then cached.
				if (_player == null)
					_player = GameObject.FindGameObjectWithTag("Player").transform;
				return _player;
			}
		}
		
		public Vector3 offset;

		public float originalFov;
		public Transform focus;
	
		void Start () {
			Current = this;
			originalFov = Camera.main.fieldOfView;
			// The camera's placed position relative to the player becomes the framing it keeps.
			offset = transform.position - Player.position;
		}
		
		void Update () {
			if (focus == null) {
				// Each Lerp covers a fixed fraction of the remaining gap per frame, so the easing
				// speed depends on frame rate.
				Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, originalFov, 0.1f);
				transform.position = Vector3.Lerp(transform.position, Player.position + offset, 0.08f);
				Quaternion look = Quaternion.LookRotation(Player.position - transform.position);
				transform.rotation = Quaternion.Slerp(transform.rotation, look, 0.1f);
			} else {
				// Narrowing the view toward 20 degrees zooms in on the focus.
				Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 20, 0.1f);
				Quaternion look = Quaternion.LookRotation(focus.position - transform.position);
				transform.rotation = Quaternion.Slerp(transform.rotation, look, 0.1f);
			}
		}
}
