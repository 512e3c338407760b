/*
 * Follows the player every physics step, easing the look target and the position toward goals
 * chosen by mode. Position modes are checked in order: fixed position, fixed direction, focus
 * orbit, then a free orbit. The free orbit is driven by look input and pulled in front of
 * obstacles. Trigger zones switch modes through the public Fix, Release and Focus methods. Focus
 * changes are broadcast to registered Extension components, which can override the zoom that
 * FixedUpdate blends toward.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThirdPersonCamera : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one zones talk to.
    /// </summary>
    public static ThirdPersonCamera Current;
	public Transform player;
	/// <summary>
	/// Per-axis values: x acts on yaw in degrees, y acts on camera height above the player.
	/// </summary>
	public Vector2 viewingAngleDrag;
	public Vector2 viewingAngleAcceleration;
	public float FollowDistance = 10;
    public float lookInFrontDistance = 1f;
    public float followSpeed = 0.1f;
	private Vector3 currentlookTarget;
	private Vector3 viewingAngle;
	private Vector2 viewingAngleVelocity;
	/// <summary>
	/// Clamp range for viewingAngle.y, the camera's height offset above the player.
	/// </summary>
	public Vector2 viewingHeightMinMax;
    private bool fixLookPosition = false;
    private Vector3 fixedLookPosition;
    private bool fixLookDirection = false;
    private Vector3 fixedLookDirection;
    private bool focused = false;
    private Vector3 focalPoint;
    /// <summary>
    /// The field of view read in Start. Zoom blends back to this when no override is set.
    /// </summary>
    private float pristineZoom;
    private bool zoomOverride = false;
    private float zoomOverrideAmount;
    private Camera camera;
    private List<Extension> extensions = new List<Extension>();
    private enum ExtensionEvent { ON_FOCUS, ON_STOP_FOCUS }

    public void RegisterExtension(Extension extender) {
        extensions.Add(extender);
    }

    public void UnregisterExtension(Extension extender) {
        extensions.Remove(extender);
    }

    /// <summary>
    /// Sends the event to every registered extension, in registration order.
    /// </summary>
    private void NotifyExtenders(ExtensionEvent e) {
        foreach (var extender in extensions) {
            switch (e) {
                case ExtensionEvent.ON_FOCUS:
                    extender.OnFocus();
                    break;
                case ExtensionEvent.ON_STOP_FOCUS:
                    extender.OnStopFocus();
                    break;
            }
        }
    }

    void Awake() {
        Current = this;
    }

    void Start () {
		// viewingAngle starts at zero, so the camera starts FollowDistance units along world +Z
		// from the player.
		Vector3 angle = Quaternion.Euler(0, viewingAngle.x, 0f) * Vector3.forward;
		transform.position = player.position + angle * FollowDistance;
        // The Camera sits on this object or a child, which camera effects may move locally.
        camera = GetComponentInChildren<Camera>();
        pristineZoom = camera.fieldOfView;
	}

    /// <summary>
    /// Must share ThirdPersonCamera's GameObject. It registers in Start, so it misses focus events raised
    /// before then.
    /// </summary>
    public class Extension : MonoBehaviour {
        /// <summary>
        /// Found on the same GameObject in Start, and used in OnDestroy to unregister.
        /// </summary>
        protected ThirdPersonCamera thirdPersonCamera;

        private void Start() {
            thirdPersonCamera = gameObject.GetComponent<ThirdPersonCamera>();
            thirdPersonCamera.RegisterExtension(this);
        }

        public virtual void OnFocus() { }

        public virtual void OnStopFocus() { }

        private void OnDestroy() {
            thirdPersonCamera.UnregisterExtension(this);
        }
    }
	
	void FixedUpdate () {
		CalculateViewingAngle();
        // Closes 10% of the remaining gap each FixedUpdate, toward the override or the Start
        // value.
        camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, zoomOverride ? zoomOverrideAmount : pristineZoom, 0.1f);
        Vector3 futurePosition;
        Vector3 futureLookTarget;
        if (focused) {
            futureLookTarget = focalPoint;
        }
        else {
            futureLookTarget = player.position;
            futureLookTarget += player.forward * lookInFrontDistance;
        }

        // currentlookTarget starts at the world origin, so early frames sweep from there toward
        // the player.
        currentlookTarget = Vector3.Lerp(currentlookTarget, futureLookTarget, followSpeed);

        transform.LookAt(currentlookTarget);
        if (fixLookPosition) {
            futurePosition = fixedLookPosition;
        } else if (fixLookDirection) {
            futurePosition = player.position - fixedLookDirection;
        } else if (focused) {
            // The focus orbit places the camera behind the player, diagonally away from the focal
            // point. Take the player at (0,0,5) and the focal point at the origin: the axis is
            // (0,0,1), its perpendicular is (-1,0,0), and the goal is (-3,0,8).
            Vector3 circleRotationAxis = Vector3.ProjectOnPlane((player.position - focalPoint).normalized, Vector3.up);
            Vector3 orthogonalAxis = Vector3.Cross(circleRotationAxis, Vector3.up).normalized;
            futurePosition = player.position + (circleRotationAxis + orthogonalAxis) * 3;
        } else {
            Vector3 angle = Quaternion.Euler(0, viewingAngle.x, 0f) * Vector3.forward;
            futurePosition = player.position + angle * FollowDistance;
            // Height is set directly from viewingAngle.y rather than by rotating the offset; the
            // obstacle check follows.
            futurePosition.y = player.position.y + viewingAngle.y;
            futurePosition = CorrectForObscurance(futurePosition);
        }
        // Position always eases 5% per step, even in the fixed modes, so mode changes glide rather
        // than cut.
        transform.position = Vector3.Lerp(transform.position, futurePosition, 0.05f);
	}

	/// <summary>
	/// Look input adds to a velocity that keeps (1 - drag) of itself each step; for example, drag
	/// 0.1 keeps 90%. Yaw is unbounded, while height is clamped.
	/// </summary>
	private void CalculateViewingAngle() {
		Vector2 viewingAngleRotationAcceleration = new Vector2(
			Input.GetAxis("LookHorizontal") * viewingAngleAcceleration.x,
			Input.GetAxis("LookVertical") * viewingAngleAcceleration.y
		);
		viewingAngleVelocity += viewingAngleRotationAcceleration;
		viewingAngleVelocity.x *= (1 - viewingAngleDrag.x);
		viewingAngleVelocity.y *= (1 - viewingAngleDrag.y);
		viewingAngle.x += viewingAngleVelocity.x;
		viewingAngle.y += viewingAngleVelocity.y;
		viewingAngle.y = Mathf.Clamp(viewingAngle.y, viewingHeightMinMax.x, viewingHeightMinMax.y);
	}

	private Vector3 CorrectForObscurance(Vector3 position) {
		RaycastHit hit;
		// Traces from one unit above the player to the desired spot. On a hit, the camera goes to
		// the hit point pushed one unit out along the surface normal.
		if (Physics.Linecast(player.position + Vector3.up, position, out hit)) {
			return hit.point + hit.normal;
		}
		return position;
	}

    public void FixLookPosition(Vector3 lookPosition) {
        fixedLookPosition = lookPosition;
        fixLookPosition = true;
        Debug.Log("Look position fixed");
    }

    public void ReleaseLookPosition() {
        fixLookPosition = false;
    }

    /// <summary>
    /// The camera goal is the player position minus direction, so direction points from the camera
    /// toward the player.
    /// </summary>
    public void FixLookDirection(Vector3 direction) {
        fixLookDirection = true;
        fixedLookDirection = direction;
    }

    public void ReleaseLookDirection() {
        fixLookDirection = false;
    }

    /// <summary>
    /// Extensions are notified on every call, even when the camera is already focused.
    /// </summary>
    public void FocusOn(Vector3 focalPoint) {
        focused = true;
        this.focalPoint = focalPoint;
        NotifyExtenders(ExtensionEvent.ON_FOCUS);
    }

    public void StopFocusing() {
        focused = false;
        NotifyExtenders(ExtensionEvent.ON_STOP_FOCUS);
    }

    /// <summary>
    /// Sets the field of view that FixedUpdate blends toward until ResetZoom.
    /// </summary>
    public void ZoomOverride(float zoom) {
        zoomOverride = true;
        zoomOverrideAmount = zoom;
    }

    public void ResetZoom() {
        zoomOverride = false;
    }
}
