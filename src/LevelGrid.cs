/*
 * Maps world x and z to cells of a square array of tile objects, 300 by 300 by default, shifted by
 * gridOffset so the index range starts at world -150.
 */
using UnityEngine;

public class LevelGrid : MonoBehaviour {

		public static LevelGrid current;

		public GameObject[][] grid;
		
		public int gridSize = 300;
		public int gridOffset = -150;
	
		void Awake() {
			// Other scripts reach the grid through current, so only the last LevelGrid to wake is
			// used.
			current = this;
			
			grid = new GameObject[gridSize][];
			for(int i = 0; i < gridSize; i++) {
				grid[i] = new GameObject[gridSize];
			}
		}
		
		public void RegisterTile(Vector3 position, GameObject go) {
			// The index is the floor of coordinate minus offset: x = 3.7 gives 3.7 + 150 = 153.7,
			// index 153.
			grid[Mathf.FloorToInt(position.x - gridOffset)][Mathf.FloorToInt(position.z - gridOffset)] = go;
		}
		
		public void ClearTile(Vector3 position) {
			Destroy(grid[Mathf.FloorToInt(position.x - gridOffset)][Mathf.FloorToInt(position.z - gridOffset)]);
		}
		
		public bool HasTile(Vector3 position) {
			// Unity's object-to-bool conversion is false for an empty cell or a destroyed tile.
			return grid[Mathf.FloorToInt(position.x - gridOffset)][Mathf.FloorToInt(position.z - gridOffset)];
		}
		
		public void OnDrawGizmos() {
		
			if (grid == null) return;
		
			for (int x = 0; x < grid.Length; x++) {
				for (int y = 0; y < grid[x].Length; y++) {
					if (grid[x][y] != null) {
						Gizmos.DrawWireCube(new Vector3(x + gridOffset, 2, y + gridOffset), Vector3.one);
					}
				}
			}
		}
}
