/*
 * Translates its text component at start when the save marks the player as learning English, and
 * otherwise disables itself.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TranslateOnAwake : MonoBehaviour
{
	void Start ()
	{
		if (!PlayerManager.instance.saveGameInfo.learningEnglish) {
			enabled = false;
			return;
		}

		// Only the first component found in this order is translated.
		if (GetComponent<Text> () != null)
			LocalizationManager.instance.UpdateText (GetComponent<Text> ());
		else if (GetComponent<TextMeshProUGUI> () != null)
			LocalizationManager.instance.UpdateText (GetComponent<TextMeshProUGUI> ());
		else if (GetComponent<TextMeshPro> () != null)
			LocalizationManager.instance.UpdateText (GetComponent<TextMeshPro> ());
	}
}
