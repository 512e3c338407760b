/*
 * Runs a level-exit portal: once armed two seconds after start, the player's first trigger entry
 * freezes and hides the player, then loads the Forest scene a second later.
 */
using UnityEngine;
using System.Collections;

public class Portal : MonoBehaviour {

	public Material portalMat;
	public Animator arm;

	bool active = false;
	bool ready = false;
	float endOpacity;

	IEnumerator Start () {
		endOpacity = portalMat.GetColor ("_TintColor").a;
		yield return new WaitForSeconds (2);
		ready = true;
	}

	void Update() {
		Color v = portalMat.GetColor ("_TintColor");
		// Closes 1% of the remaining gap each frame, so the fade depends on frame rate: alpha 0
		// moving toward 0.5 becomes 0.005 on the first frame.
		v.a = Mathf.Lerp (v.a, endOpacity, 0.01f);
		portalMat.SetColor ("_TintColor", v);
	}

	void OnTriggerEnter(Collider col) {
		// Latches after the first entry so the exit sequence never starts twice.
		if (active) return;
		if (!ready) return;
		if (col.tag == "Player") {
			active = true;
			StartCoroutine (nextLevel ());
		}
	}

	IEnumerator nextLevel() {
		arm.Play ("Grab");
		PlayerStatsManager.Frozen = true;
		SoundtrackManager.Smear ();
		CameraFX.Shake (1f);
		CameraFX.Twist (10);
		yield return new WaitForSeconds (0.1f);
		GameObject go = GameObject.FindGameObjectWithTag ("Player");
		Renderer[] renderers = go.GetComponentsInChildren<Renderer> ();
		foreach (Renderer renderer in renderers) {
			renderer.enabled = false;	
		}
		LuckyShlarm.At(transform.position);
		yield return new WaitForSeconds (1);
		PlayerStatsManager.Frozen = false;
		TransitionManager.TransitionTo ("Forest", true);
	}

	public static void At(Vector3 position) {
		GameObject.Instantiate (Resources.Load<GameObject> ("Portal"), position, Quaternion.Euler(-90, 0, 0));
	}

}
