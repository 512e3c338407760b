using UnityEngine;

public class PlayerStatsManager : MonoBehaviour {
		
		protected static PlayerStatsManager _instance;

		public bool frozen;

		public int coins;
		public int health = 6;
		public int heartContainers = 3;
	
		public static PlayerStatsManager Instance {
			get {
				if (_instance == null) {
					// Created lazily and kept across scene loads.
					GameObject go = new GameObject("Player Stats");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<PlayerStatsManager>();
				}
				return _instance;
			}
		}
		
		public static void Restart() {
			// The whole object goes, so the next Instance access creates fresh stats with default
			// values and no empty object is left behind.
			Destroy(_instance.gameObject);
		}
		
		public static int HeartContainers {
			get { return Instance.heartContainers; }
			set { Instance.heartContainers = value; }
		}
		
		public static bool Frozen {
			get { return Instance.frozen; }
			set { Instance.frozen = value; }
		}
		
		public static int Health {
			get { return Instance.health; }
		}
		
		public void AddHealth(int amount) {
			// Two points per container, as the HealthBar shows them.
			health = Mathf.Min(health + amount, heartContainers * 2);
		}
		
		public static void Damage() {
			Instance.health--;
			// Game ends only on reaching exactly 0, and further damage goes negative without
			// ending it again.
			if (Instance.health == 0) {
				EndGameManager.EndGame();
			}
		}
		
		public static int Coins {
			get { return Instance.coins; }
			set { Instance.coins = value; }
		}
}
