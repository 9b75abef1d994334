/*
 * Drives the button that switches between native and Latin script: it flips the saved flag,
 * relabels itself, and makes the open pop-up word and the current thought bubble redraw in the new
 * script.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ToggleNativeScript : MonoBehaviour
{
	TextMeshProUGUI txt;

	public static ToggleNativeScript instance;
	bool init;

	void Awake ()
	{
		instance = this;
	}

	void Start ()
	{
		init = true;
		txt = GetComponentInChildren<TextMeshProUGUI>();
		gameObject.SetActive (false);
	}

	void OnEnable ()
	{
		// Unity calls OnEnable before Start on first activation, while txt is still unset, so the
		// init flag skips that first call.
		if (!init)
			return;
		
		SetScript ();
	}

	public void SetScript ()
	{
		if (PlayerManager.instance.saveGameInfo.showNativeScript) {
			txt.font = DialogueManager.instance.latinFont;
			txt.text = "ABC";
		} else {
			LocalizationManager.instance.SetFont (txt);
			txt.text = DialogueManager.instance.currentABC;
		}
	}

	public void ToggleScript ()
	{
		PlayerManager.instance.saveGameInfo.showNativeScript = !PlayerManager.instance.saveGameInfo.showNativeScript;
		SetScript ();
		if (PopUpObject.instance.gameObject.activeInHierarchy)
			PopUpObject.instance.UpdateWord ();
		if (NPCMovementManager.instance.currentThoughtBubbleNPC != null)
			NPCMovementManager.instance.currentThoughtBubbleNPC.UpdateText ();
	}
}
