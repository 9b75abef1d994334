using TMPro;
using UnityEngine;

public class FoamMovementBehaviour : MonoBehaviour {
    private Mesh mesh;

    public float everyXVertex;
    private float timer;
    private float speed = 0.5f;
    private int curDirection = 1;
    private int dir = 1;
    // Start is called before the first frame update
    void Start() {
        mesh = GetComponent<MeshFilter>().mesh;
    }
}
