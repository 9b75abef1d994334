// Stand-ins for the camera's temporal anti-aliasing effects: plain behaviours that can be switched.
using UnityEngine;

public class FrustumJitter : MonoBehaviour { }

public class TemporalReprojection : MonoBehaviour { }

public class VelocityBuffer : MonoBehaviour { }
