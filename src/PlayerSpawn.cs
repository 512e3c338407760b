/*
 * On Start, moves the tagged player to one unit above this spawn point.
 */
using UnityEngine;

public class PlayerSpawn : MonoBehaviour {
	
		void Start () {
			GameObject.FindGameObjectWithTag("Player").transform.position = transform.position + Vector3.up;
		}
}
