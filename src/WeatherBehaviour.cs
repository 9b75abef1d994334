/*
 * Runs an endless random weather cycle: the first switch comes 10–49 s after start, and each
 * switch stops every effect, picks rain, snow, wind or nothing, and schedules the next switch
 * 20–49 s later. NPC bubbles read the flags to pick a sentence.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeatherBehaviour : MonoBehaviour
{
	public List<ParticleSystem> rainObjects;
	public List<ParticleSystem> snowObjects;
	public List<ParticleSystem> windObjects;

	public bool isWindy;
	public bool isRaining;
	public bool isSnowing;

	public SnowBehaviour snowBehaviour;

	public static WeatherBehaviour instance;

	void Awake ()
	{
		instance = this;
	}

	void Start ()
	{
		snowBehaviour = snowObjects [0].GetComponent<SnowBehaviour> ();
		RemoveSnow ();

		int i = Random.Range (10, 50);
		LeanTween.delayedCall (i, () =>
		{
			SwitchWeather ();
		});
	}

	public void SwitchWeather ()
	{
		isRaining = false;
		isWindy = false;
		isSnowing = false;
		
		foreach (ParticleSystem p in rainObjects)
			p.Stop ();
		foreach (ParticleSystem p in snowObjects) {
			snowBehaviour.makeWhite = false;
			p.Stop ();
		}
		foreach (ParticleSystem p in windObjects)
			p.Stop ();

		// SnowBehaviour is turned off 15 s later unless snow is picked, which cancels this call;
		// the next switch is at least 20 s away.
		var lt = LeanTween.delayedCall (15, () =>
		{
			snowBehaviour.enabled = false;
		});
		
		// The int overload excludes the upper bound, so 0–6: each weather has a 1 in 7 chance and
		// 3–6 leave clear skies.
		int randIndex = Random.Range (0, 7);

		if (randIndex == 0) {
			// Is Raining
			isRaining = true;
			foreach (ParticleSystem p in rainObjects)
				p.Play ();

		} else if (randIndex == 1) {
			// Is Snowing
			isSnowing = true;
			LeanTween.cancel (lt.uniqueId);
			snowBehaviour.enabled = true;
			snowBehaviour.makeWhite = true;
			foreach (ParticleSystem p in snowObjects)
				p.Play ();
		} else if (randIndex == 2) {
			// Is Windy
			isWindy = true;
			foreach (ParticleSystem p in windObjects)
				p.Play ();
		}

		int i = Random.Range (20, 50);
		LeanTween.delayedCall (i, () =>
		{
			SwitchWeather ();
		});
	}

	void RemoveSnow ()
	{
		// Colors are matched by index, so orignalColors needs an entry for every snowy material.
		for (int i = 0; i < snowBehaviour.snowyMaterials.Count; i++) {
			snowBehaviour.snowyMaterials [i].SetColor ("_Color", snowBehaviour.orignalColors [i]);
		}
	}
}
