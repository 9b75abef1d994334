/*
 * Keeps the camera following a player transform at a smoothed offset every LateUpdate. While the
 * player is not walking, dragging with the left mouse button pans that offset within clamped X and
 * Z bounds, and releasing the button snaps it back to currentOffsetPosition. Refresh then lerps
 * the position toward the offset point and slerps the rotation to face the player.
 */
using UnityEngine;

public class CameraBehaviour : MonoBehaviour
{
    public Transform player;
    private Vector3 offset;
    public static CameraBehaviour instance;
    public Camera cam;
    public GameObject bubbleCam;

    public float posSmoothing; // speed to follow player
    public float rotSmoothing;  
    public Vector3 offsetPosition; // the offset to the player
    internal Vector3 originalOffsetPosition;
    internal Vector3 currentOffsetPosition;
    
    public float minXOffset;
    public float maxXOffset;
    
    public float minZOffset;
    public float maxZOffset;

    private Vector3 lastMousePos;
    public bool isDragging;

    private float minDeadZoneDistance = 8;
    void Awake() {
        instance = this;
        cam = GetComponent<Camera>();
        // Takes the first child as bubbleCam, so the camera needs at least one child or
        // GetChild(0) throws.
        bubbleCam = transform.GetChild(0).gameObject;
    }

    private void Start() {
        originalOffsetPosition = offsetPosition;
        currentOffsetPosition = offsetPosition;
    }

    void LateUpdate() {
        if (!PlayerMovement.instance.walking) {
            Vector3 delta = Input.mousePosition - lastMousePos;
            lastMousePos = Input.mousePosition;
            // A drag starts only once the mouse has moved (squared delta over 0.1) while held, so
            // a plain click does not pan.
            if (delta.sqrMagnitude > 0.1f && Input.GetMouseButton(0) && !isDragging) {
                isDragging = true;
            }
        
            if (isDragging && Input.GetMouseButton(0)) {
                // Pixel deltas are scaled by 0.1, so moving 50 px right adds 5 to x. X is clamped
                // to absolute bounds, while the Z bounds are relative to currentOffsetPosition.z,
                // and Y stays at the current height.
                offsetPosition = new Vector3(Mathf.Clamp(offsetPosition.x + delta.x * 0.1f, minXOffset, maxXOffset), currentOffsetPosition.y,
                    Mathf.Clamp(offsetPosition.z + delta.y * 0.1f, currentOffsetPosition.z + minZOffset, currentOffsetPosition.z + maxZOffset));
            }

            if (Input.GetMouseButtonUp(0)) {
                // isDragging stays true for 0.1 s after release, while the offset snaps back at
                // once.
                LeanTween.delayedCall(0.1f, () => {
                    isDragging = false;
                });
                offsetPosition = currentOffsetPosition;
            }
        }
        Refresh();
    }

    public void Refresh() {
        // Lerp clamps its factor to 1, so with posSmoothing 5 at 60 fps each frame closes about 8%
        // of the gap.
        Vector3 targetCamPos = Vector3.Lerp(transform.position, player.TransformPoint(offsetPosition), posSmoothing * Time.deltaTime);
        transform.position = targetCamPos;

        // Aims from the position just set, so the rotation target matches this frame's movement.
        Quaternion camTargetRot = Quaternion.LookRotation(player.position - transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, camTargetRot, Time.deltaTime * rotSmoothing);
    }
}
