// Stand-in for the Rewired input system: its InputManager component, and players whose buttons read
// the engine's one virtual input device.
using UnityEngine;

namespace Rewired {
    public class InputManager : MonoBehaviour { }

    public static class ReInput {
        public static PlayerHelper players { get; } = new PlayerHelper();

        public class PlayerHelper {
            readonly Player player = new Player();
            public Player GetPlayer(int playerId) => player;
        }
    }

    public class Player {
        public bool GetButton(string actionName) => Input.GetButton(actionName);
        public bool GetButtonDown(string actionName) => Input.GetButtonDown(actionName);
    }
}
