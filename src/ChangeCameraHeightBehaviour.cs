/*
 * Trigger zone that changes the shared camera offset's y and z while the player is inside, and
 * restores the entering offset on exit.
 */
using UnityEngine;

public class ChangeCameraHeightBehaviour : MonoBehaviour {
    public float enterY, enterZ;
    Vector3 exitPos;

    void OnTriggerEnter (Collider col) {
        if (col.tag == "Player") {
            // Captured before the offset is overwritten so exit can restore it. The original and
            // current offsets are set as well, so all three camera offset fields agree.
            exitPos = CameraBehaviour.instance.offsetPosition;
            CameraBehaviour.instance.originalOffsetPosition = CameraBehaviour.instance.offsetPosition;
            CameraBehaviour.instance.offsetPosition = new Vector3 (CameraBehaviour.instance.offsetPosition.x,
                enterY, enterZ);
            CameraBehaviour.instance.currentOffsetPosition = CameraBehaviour.instance.offsetPosition;
        }
    }

    void OnTriggerExit (Collider col) {
        if (col.tag == "Player") {
            CameraBehaviour.instance.offsetPosition = exitPos;
            CameraBehaviour.instance.originalOffsetPosition = CameraBehaviour.instance.offsetPosition;
            CameraBehaviour.instance.currentOffsetPosition = CameraBehaviour.instance.offsetPosition;
        }
    }
}
