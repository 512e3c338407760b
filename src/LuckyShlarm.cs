/*
 * Plays a one-second burst: At spawns the prefab, and Start emits a few particles per emitter,
 * then destroys it.
 */
using UnityEngine;
using System.Collections;

public class LuckyShlarm : MonoBehaviour {
	
		public ParticleSystem[] emitters;
		
		public IEnumerator Start() {
			foreach (ParticleSystem emitter in emitters) {
				// Floor of a random value times three is usually 0, 1 or 2.
				emitter.Emit(Mathf.FloorToInt(Random.value * 3));
			}
			yield return new WaitForSeconds(1.0f);
			Destroy(gameObject);
		}
		
		public static void At(Vector3 position) {
			Instantiate(Resources.Load<GameObject>("LuckyShlarms"), position, Quaternion.identity);
		}
}
