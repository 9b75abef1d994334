/*
 * Registers this point as an NPC destination in Start and hides its sprite unless the manager
 * shows destination sprites.
 */
using UnityEngine;

public class NPCDestination : MonoBehaviour {

	// Use this for initialization
	void Start () {
        NPCMovementManager.instance.destinations.Add(this.transform);
        if (!NPCMovementManager.instance.showDestinationSprites)
        {
			gameObject.GetComponent<SpriteRenderer>().enabled = false;
        }
    }
}
