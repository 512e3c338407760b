/*
 * Draws a beam from a source transform toward a target point that charges for one second before it
 * can hurt the player. Create loads the prefab and sets its ends, Start begins the charge, and
 * Update re-aims the line and particles each frame by raycast. Stop turns the beam off and
 * destroys it 0.2 seconds later.
 */
using UnityEngine;
using System.Collections;

public class Laser : MonoBehaviour {

		public Transform source;
		public Vector3 target;
		public ParticleSystem system;
		public LineRenderer lineRenderer;
		public AudioClip charge;
		public AudioClip Fire;
		public AudioClip loop;
		
		public AudioSource audio;
		
		bool dangerous;
		
		Vector3 direction {
			get {
				return target - source.position;
			}
		}
	
		// Use this for initialization
		void Start () {
			StartCoroutine(chargeAndFire());
		}
	
		IEnumerator chargeAndFire() {
			audio.PlayOneShot(charge);
			lineRenderer.SetWidth(0.03f, 0.03f);
			system.Stop();
			yield return new WaitForSeconds(1.0f);
			
			audio.clip = loop;
			audio.loop = true;
			audio.Play();
			audio.PlayOneShot(Fire);
			// From here on, any frame where the ray hits the player deals damage.
			dangerous = true;
			
			lineRenderer.SetWidth(0.3f, 0.3f);
			system.Play();
		}
		
		// Update is called once per frame
		void Update () {
			lineRenderer.SetPosition(0, source.position);
			
			RaycastHit hit;
			// The ray starts 0.1 units from the source in a random direction, so the hit point
			// shifts slightly each frame. It reaches at most 30 units and skips the Ignore Raycast
			// layer.
			if (Physics.Raycast(source.position + Random.onUnitSphere * 0.1f, direction, out hit, 30, ~(1 << LayerMask.NameToLayer("Ignore Raycast")))) {
				system.transform.position = hit.point;
				lineRenderer.SetPosition(1, hit.point);
				
				if (dangerous && hit.collider.tag == "Player") {
					hit.collider.GetComponent<CharacterActionController>().TakeDamage(source.position);
				}
			} else {
				// With no hit, both the beam end and the particles sit at the full 30-unit range
				// along direction.
				system.transform.position = source.position + direction.normalized * 30;
				lineRenderer.SetPosition(1, source.position + direction.normalized * 30);
			}
		}
		
		public void Stop() {
			StartCoroutine(stop());
		}
		
		IEnumerator stop() {
			system.Stop();
			lineRenderer.enabled = false;
			// Clearing dangerous first means Update can no longer hurt the player during the
			// 0.2-second wait.
			dangerous = false;
			yield return new WaitForSeconds(0.2f);
			Destroy(gameObject);
		}
		
		public static Laser Create(Transform source, Vector3 target) {
			Laser laser = ((GameObject)Instantiate(Resources.Load("Laser"))).GetComponent<Laser>();
			laser.source = source;
			laser.target = target;
			return laser;
		}
}
