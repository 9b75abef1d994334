/*
 * Scrolls the renderer's main texture along one axis every frame, chosen by yAxis.
 */
using UnityEngine;

public class MovingTexture : MonoBehaviour {

	public Renderer rend;
	private float offset;
    public bool yAxis;

    public float scrollSpeed = 0.5F;

    // Use this for initialization
    void Start () {
		rend = GetComponent<Renderer>();
	}

    // Update is called once per frame
    void Update()
    {
        // The offset rises by scrollSpeed per second and wraps from above 0.5 to -0.5; at 0.5 per
        // second, a full sweep takes about 2 seconds.
        offset += Time.deltaTime * scrollSpeed;
        if (offset > 0.5f)
        {
            offset = -0.5f;
        }
        if (yAxis)
        {
            rend.material.mainTextureOffset = new Vector2(0, offset);
        }
        else
        {
            rend.material.mainTextureOffset = new Vector2(offset, 0);
        }
    }
}
