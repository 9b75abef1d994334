/*
 * Clicking an NPC's bubble freezes that NPC and the player, keeps the bubble from hiding and
 * registers the bubble as the stopped NPC; Continue reverses this. A special bubble also opens the
 * word pop-up with the current weather's sentence.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.AI;

public class WalkingNPCBubbleBehaviour : MonoBehaviour
{
	TextMeshPro textMesh;
	NavMeshAgent navMeshAgent;
	NPCMovement npcMovement;

	#region Cursor Change Global
	CursorMode cursorMode = CursorMode.Auto;
	public Vector2 hotSpot = Vector2.zero;
	#endregion

	void Start ()
	{
		npcMovement = transform.parent.GetComponent<NPCMovement> ();
		textMesh = GetComponentInChildren<TextMeshPro> ();
		navMeshAgent = transform.parent.GetComponent<NavMeshAgent> ();
	}

	void OnMouseUpAsButton ()
	{
		PlayerMovement.instance.showingPopUp = true;

		navMeshAgent.Stop ();
		NPCMovementManager.instance.currentStoppedNPC = this;

		// Cancelling the pending hide tween keeps the bubble on screen while the NPC stands still.
		LeanTween.cancel (npcMovement.hideBubble.uniqueId);
		PlayerMovement.instance.Stop ();

		if (npcMovement.specialSentence)
			BeginSelectWordGame ();
	}

	public void Continue ()
	{
		navMeshAgent.Resume ();
		PlayerMovement.instance.canMove = true;
		NPCMovementManager.instance.currentStoppedNPC = null;
		npcMovement.HideBubble();
	}

	void BeginSelectWordGame ()
	{
		string s = string.Empty;

		if (WeatherBehaviour.instance.isWindy)
			s = NPCMovementManager.instance.windySentenceOriginal;
		else if (WeatherBehaviour.instance.isRaining)
			s = NPCMovementManager.instance.rainySentenceOriginal;
		// This is a separate if, so snow wins over wind or rain; with no weather, s stays empty.
		if (WeatherBehaviour.instance.isSnowing)
			s = NPCMovementManager.instance.snowySentenceOriginal;
		
		// Only the text before the first slash is kept, e.g. "a/b" gives "a"; an empty string
		// stays empty.
		s = s.Split ('/')[0];

		PopUpObject.instance.Pop (s, null, false, true);
	}

	void OnMouseEnter ()
	{
		Cursor.SetCursor (BaseSceneBehaviour.instance.selectedTexture, hotSpot, cursorMode);
	}

	void OnMouseExit ()
	{
		Cursor.SetCursor (BaseSceneBehaviour.instance.normalTexture, hotSpot, cursorMode);
	}
}
