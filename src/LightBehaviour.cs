/*
 * A street lamp: registers itself with the day and night cycle, which lights its glow at night and
 * sends its bug out from the resting position and back.
 */
using UnityEngine;

public class LightBehaviour : MonoBehaviour
{
    public GameObject bug;
    public MeshRenderer meshRen;
    public Vector3 bugPos;

    void Start()
    {
        DayNightCycleBehaviour.instance.lights.Add(this);
    }
}
