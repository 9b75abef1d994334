/*
 * Hides the object's mesh at wake-up while leaving its other components active.
 */
using UnityEngine;

public class ColliderBehaviour : MonoBehaviour {
    void Awake () {
        GetComponent<MeshRenderer> ().enabled = false;
    }
}
