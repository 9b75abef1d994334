/*
 * Binds one UI Toggle either to the camera's three anti-aliasing components or to a light's
 * shadows, chosen by aa. Start syncs the toggle with the current state, and ToggleAA or
 * ToggleShadows then applies each change.
 */
using UnityEngine;
using UnityEngine.UI;

public class PerformanceToggleBehaviour : MonoBehaviour {

	// Use this for initialization
	void Start () {
		toggle = GetComponent<Toggle>();
		if (aa)
		{
			frustumJitter = PlayerMovement.instance.cam.GetComponent<FrustumJitter>();
			temporalReprojection = PlayerMovement.instance.cam.GetComponent<TemporalReprojection>();
			velocityBuffer = PlayerMovement.instance.cam.GetComponent<VelocityBuffer>();
			toggle.isOn = frustumJitter.enabled;
		}
		else { 
			toggle.isOn = light.shadows != LightShadows.None;
		}
	}
	Toggle toggle;
	public bool aa;
    public new Light light;
	VelocityBuffer velocityBuffer;
	TemporalReprojection temporalReprojection;
	FrustumJitter frustumJitter;
	public void ToggleShadows()
	{
		if (toggle.isOn)
		{
			light.shadows = LightShadows.Hard;
		}
		else
		{
			light.shadows = LightShadows.None;
		}
	}
	public void ToggleAA()
	{
		// Each component flips on its own, so the three stay in step only if they start in the
		// same state; the toggle's initial value follows frustumJitter.
		frustumJitter.enabled = !frustumJitter.enabled;
		temporalReprojection.enabled = !temporalReprojection.enabled;
		velocityBuffer.enabled = !velocityBuffer.enabled;
	}
}
