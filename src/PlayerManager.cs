/*
 * Instantiates the input manager prefab at most once while the static reference holds, and exposes
 * player 0 through Player.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour {

		public static Rewired.InputManager manager;
		
		public static void EnsureManagerCreated() {
				if (manager == null) {
					manager = Instantiate(Resources.Load<GameObject>("Input Manager")).GetComponent<Rewired.InputManager>();
				}
		}
		
		public static Rewired.Player Player {
			get {
				EnsureManagerCreated();
				return Rewired.ReInput.players.GetPlayer(0);
			}
		}
}
