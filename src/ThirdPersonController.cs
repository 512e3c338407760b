/*
 * Moves a CharacterController from camera-relative input, gravity and jumping. Update computes
 * horizontal velocity and jumps from input. FixedUpdate adds gravity and performs the move, so
 * both write one shared Velocity. Extender components on the same object register in Awake and
 * receive START, MOVE and AFTER_UPDATE callbacks. At most one extender at a time holds the seize
 * through Seize and ReleaseSeize.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(CharacterController))]
public class ThirdPersonController : MonoBehaviour {
    private enum ExtensionEvent { START, MOVE, AFTER_UPDATE, DESTROY }

    [Range(0, 10)]
	public float jumpHeight;

    [Range(0, 100)]
    public float XZAcceleration = 0.1f;

    [Range(0.3f, 0.6f)]
    public float XZDrag = 0.1f;

    [Range(0, 30)]
    public float XZMaxSpeed = 1f;

    public bool AllowAirSteering = true;

    public bool debug;

    private Vector3 Velocity = Vector3.zero;
    private CharacterController controller;
    /// <summary>
    /// The extender holding the seize, or null when none does.
    /// </summary>
    private Extender currentSeizer = null;
    private List<Extender> extenders = new List<Extender>();

    public void RegisterExtender(Extender extender) {
        extenders.Add(extender);
    }

    public void UnregisterExtender(Extender extender) {
        extenders.Remove(extender);
    }

    private void NotifyExtenders(ExtensionEvent e) {
        foreach (var extender in extenders) {
            switch(e) {
                case ExtensionEvent.START:
                    extender.OnControllerStart();
                    break;
                case ExtensionEvent.MOVE:
                    extender.OnMove();
                    break;
                case ExtensionEvent.AFTER_UPDATE:
                    extender.AfterControllerUpdate();
                    break;
                case ExtensionEvent.DESTROY:
                    extender.ControllerWillBeDestroyed();
                    break;
            }
        }
    }

    /// <summary>
    /// If another extender holds the seize, forceRelease notifies it and replaces it; otherwise the
    /// request is refused with a warning. A seizer asking again without forceRelease is also
    /// refused.
    /// </summary>
    public void Seize(Extender seizer, bool forceRelease = false) {
        if (currentSeizer != null) {
            if (forceRelease) {
                currentSeizer.OnSeizeForceReleased();
            } else { 
                Debug.LogWarning("Could not seize controller because " + currentSeizer.GetType().Name + " has already seized it");
                return;
            }
        }

        currentSeizer = seizer;
        seizer.OnSeize();
    }

    /// <summary>
    /// Only the current seizer can release. Any other caller gets a warning and nothing changes.
    /// </summary>
    public void ReleaseSeize(Extender seizer) {
        if (currentSeizer != seizer) {
            Debug.LogWarning("Cannot release because " + seizer.GetType().Name + " has control");
            return;
        }
        currentSeizer = null;
    }

	void Start () {
		controller = GetComponent<CharacterController>();
        // Extender Awake runs before this Start on the same object, so extenders present at load
        // receive START.
        NotifyExtenders(ExtensionEvent.START);
	}
	
	void FixedUpdate () {
        // A frozen player (level generation, the portal's grab) neither falls nor moves.
        if (PlayerStatsManager.Frozen) return;
        Velocity += Physics.gravity * Time.fixedDeltaTime;
		// While grounded and falling, fall speed is held at -3.5 instead of letting gravity
		// accumulate.
		if (controller.isGrounded && Velocity.y < 0) {
            Velocity.y = -3.5f;
        }
        bool wasGrounded = controller.isGrounded;
		controller.Move(Velocity * Time.fixedDeltaTime);
        // On the step that leaves the ground while falling, fall speed restarts from -3.5,
        // discarding gravity built up before.
        if (!controller.isGrounded && wasGrounded && Velocity.y < 0) {
            Velocity.y = -3.5f;
        }
        NotifyExtenders(ExtensionEvent.MOVE);
	}

    void Update() {
        if (PlayerStatsManager.Frozen) return;
        MoveXZ();
        Jump();
        NotifyExtenders(ExtensionEvent.AFTER_UPDATE);
    }

	void Jump() {
        // Jump uses collision flags from the last Move in FixedUpdate, so it works only after a
        // contact below.
        if ((controller.collisionFlags & CollisionFlags.Below) != 0) {
            if (Input.GetButtonDown("Jump")) {
                Velocity.y = jumpHeight;
            }
        }
	}

    void MoveXZ() {
        Vector3 accelDir = new Vector3();
		// Camera forward and right are flattened onto the ground, so stick input is relative to
		// where the camera faces.
		accelDir += Vector3.ProjectOnPlane(Camera.main.transform.forward, Vector3.up) * Input.GetAxis("Vertical");
        accelDir += Vector3.ProjectOnPlane(Camera.main.transform.right, Vector3.up) * Input.GetAxis("Horizontal");
        accelDir.y = 0;
        Vector3 xzVelocity = Velocity; xzVelocity.y = 0;
        // Normalizing makes diagonal input no faster than straight input. Take acceleration 10,
        // frame time 0.02 and drag 0.1, from rest: 0.2, then 0.18 after drag, then clamped to
        // XZMaxSpeed.
        xzVelocity += accelDir.normalized * XZAcceleration * Time.deltaTime;
        xzVelocity *= (1-XZDrag);
        xzVelocity = Vector3.ClampMagnitude(xzVelocity, XZMaxSpeed);
        Velocity.x = xzVelocity.x;
        Velocity.z = xzVelocity.z;
        // Faces the movement direction only above a small speed, which avoids assigning a
        // near-zero forward vector.
        if (Mathf.Abs(xzVelocity.x) + Mathf.Abs(xzVelocity.z) > 0.01f) {
            transform.forward = xzVelocity;
        }
        if (debug) {
            Debug.DrawRay(transform.position, xzVelocity * 5);
        }
    }

    [RequireComponent(typeof(ThirdPersonController))]
    public abstract class Extender : MonoBehaviour {
        protected ThirdPersonController thirdPersonController;

        /// <summary>
        /// Registers in Awake so it is in the list before the controller's Start sends START.
        /// </summary>
        void Awake() {
            thirdPersonController = gameObject.GetComponent<ThirdPersonController>();
            thirdPersonController.RegisterExtender(this);
        }

        public virtual void OnControllerStart() { }

        public virtual void OnMove() { }

        public virtual void AfterControllerUpdate() { }

        public virtual void ControllerWillBeDestroyed() {
            // By default, the extender responds by destroying its own component.
            Destroy(this);
        }

        public virtual void OnSeize() { }

        public virtual void OnSeizeReleased() { }

        public virtual void OnSeizeForceReleased() {
            // By default, a forced release is handled like a normal release.
            OnSeizeReleased();
        }

        void OnDestroy() {
            thirdPersonController.UnregisterExtender(this);
        }
    }
}
