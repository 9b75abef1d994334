/*
 * Owns the wandering creatures as a scene singleton. It spawns them shortly after Awake, fills
 * their thought sentences in AssignDialogue, and each frame steers every active NPC between
 * registered destinations near the player. Destinations within 80 units of the player are walking
 * targets, while those 80 to 160 units away are used for spawning and for relocating NPCs that
 * drift too far. NPCs arriving at night may be parked in sleepingNpcs until WakeUp, and one nearby
 * NPC at a time gets a thought bubble.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPCMovementManager : MonoBehaviour {

    public static NPCMovementManager instance;
    internal bool showDestinationSprites;
	public Camera bubbleCamera;
  
    public WalkingNPCBubbleBehaviour currentStoppedNPC;
    public NPCMovement currentThoughtBubbleNPC;

    public List<Transform> destinations = new List<Transform>();
    public List<NPCMovement> npcs = new List<NPCMovement>();
    public List<NPCMovement> sleepingNpcs = new List<NPCMovement>();

    /// <summary>
    /// The distance at which an NPC counts as arrived, and also the minimum gap between an NPC and
    /// a newly chosen destination.
    /// </summary>
    float stopDistance = 2.5f;

    int minDelay = 1;
    int maxDelay = 3;
    /// <summary>
    /// Radius of the walking zone. Twice this value bounds the spawn ring, five times it forces
    /// relocation, and NPCs beyond it run at speed 20.
    /// </summary>
    float maxDistanceToPlayer = 80;
    int maxCreatures = 15;
    int maxNightTimeCreatuers = 10;
    public List<string> thoughtText = new List<string>();
    void Awake()
    {
        instance = this;
        // Creation is deferred past Awake so destinations registered in NPCDestination.Start can
        // be chosen as spawn points.
        LeanTween.delayedCall(0.01f, () =>
       {
           CreateNPCs();
       }
        );
    }

    public void AssignDialogue()
    {
        foreach (string s in DialogueManager.instance.dialogueStrings)
        {
            // Only lines starting with Bubble: are used, and only the trimmed text between the
            // first and second colon.
            if (s.StartsWith("Bubble:"))
            {
                string[] split = s.Split(':');
                string engStr = split[1].Trim();

                // Lines without a translation are skipped even for players learning English; those
                // players keep the English text.
                if (LocalizationManager.instance.HasTranslation(engStr))
                {
                    string str = engStr;
                    if (!PlayerManager.instance.saveGameInfo.learningEnglish)
                    {
                        if (LocalizationManager.instance.HasTranslation(engStr))
                        {
                            str = LocalizationManager.instance.Translate(engStr);
                        }
                        else
                        {
                            continue;
                        }
                    }
                    // Weather lines replace the matching weather field instead of joining
                    // thoughtText. The comparison uses the field's current value, which still
                    // holds the English original on the first call.
                    if (engStr.Equals(windySentence))
                    {
                        windySentence = str;
                    }
                    else if (engStr.Equals(rainySentence))
                    {
                        rainySentence = str;
                    }
                    else if (engStr.Equals(snowySentence))
                    {
                        snowySentence = str;
                    }
                    else
                    {
                        thoughtText.Add(DialogueManager.RemoveWordForWordPunctuation(str));
                    }
                }
            }
        }
        // Only the first slash field of each weather sentence is listed, which matches what
        // ShowBubble compares.
        specialSentences.Add(windySentence.Split('/')[0]);
        specialSentences.Add(rainySentence.Split('/')[0]);
        specialSentences.Add(snowySentence.Split('/')[0]);
    }

    public List<GameObject> creaturePrefabs = new List<GameObject>();
    void CreateNPCs()
    {
        // Cycles through the prefabs: with 4 prefabs, the 15 spawns use them 4, 4, 4 and 3 times.
        // creaturePrefabs must not be empty. When no destination lies in the spawn ring, the NPC
        // spawns at this manager's position.
        for (int i = 0; i < maxCreatures; i++)
        {
            Transform spawn = MoreDistantDestinations();
            Instantiate(creaturePrefabs[i % creaturePrefabs.Count], spawn != null ? spawn.position : transform.position, Quaternion.identity, this.transform);
        }
    }

    Transform NearbyDestinations(Vector3 npc)
    {
        // Picks a random destination inside the walking zone that is more than stopDistance from
        // the NPC; returns null when none qualify.
        List<Transform> validTransforms = new List<Transform>();
        foreach (Transform t in destinations)
        {
            if(TooFarAway(t)){
                continue;
            }
            if (Mathf.Abs(Vector3.Distance(npc, t.position)) > stopDistance)
            {
                validTransforms.Add(t);
            }
        }
        if (validTransforms.Count == 0)
        {
            return null;
        }
        return validTransforms[Random.Range(0, validTransforms.Count)];
    }
    Transform MoreDistantDestinations(Vector3 npc)
    {
        List<Transform> validTransforms = new List<Transform>();
        foreach (Transform t in destinations)
        {
            // An NPC at exactly the world origin gets no candidate, so this returns null for it.
            if (npc != Vector3.zero )
            {
                if(LittleBitAway(t)){
                    if (Mathf.Abs(Vector3.Distance(npc, t.position)) > stopDistance)
                    {
                        validTransforms.Add(t);
                    }
                }
            }
        }
        if (validTransforms.Count == 0)
        {
            Debug.Log("no valid transforms!");
            return null;
        }
        return validTransforms[Random.Range(0, validTransforms.Count)];
    }
    Transform MoreDistantDestinations()
    {
        List<Transform> validTransforms = new List<Transform>();
        foreach (Transform t in destinations)
        {
            if(LittleBitAway(t)){
                validTransforms.Add(t);
            }
        }
        if (validTransforms.Count == 0)
        {
            Debug.Log("no valid transforms!");
            return null;
        }
        return validTransforms[Random.Range(0, validTransforms.Count)];
    }
    float bubbleTimer;
    // Update is called once per frame
    void Update()
    {
        // Iterates over a copy because ReachedDestination can remove NPCs from npcs through
        // AddNPC, and changing a List during foreach throws.
        List<NPCMovement> walkers = new List<NPCMovement>();
        List<NPCMovement> potentialHosts = new List<NPCMovement>();
        bool thoughtBubbleNearby = false;
        walkers.AddRange(npcs);
        foreach (NPCMovement npcMovement in walkers)
        {
			bool isWalking = false;
			// An NPC off the NavMesh is treated as arrived and skips the rest of the frame,
			// including its animation and bubble checks.
			if(!npcMovement.navMeshAgent.isOnNavMesh) {
				isWalking = false;
				ReachedDestination (npcMovement);	
				continue;
			}
			
            float distance = Mathf.Abs(Vector3.Distance(npcMovement.transform.position, PlayerMovement.instance.transform.position));
            // Beyond 400 units the NPC is relocated into the spawn ring; between 80 and 400 it
            // runs at speed 20 to catch up; within 80 it walks at its own walkSpeed.
            if (distance > maxDistanceToPlayer * 5)
            {
                ReachedDestination(npcMovement);
            }
            else if (distance > maxDistanceToPlayer)
            {
                npcMovement.navMeshAgent.speed = 20;
            }
            else
            {
                npcMovement.navMeshAgent.speed = npcMovement.walkSpeed;
            }


            // With no target, a nearby destination is chosen and the walking sound starts; if none
            // qualifies, the NPC stands still this frame.
            if (npcMovement.targetDestination == null)
            {
                Transform possibleTransform = NearbyDestinations(npcMovement.transform.position);
                if (possibleTransform != null)
                {
                    npcMovement.navMeshAgent.destination = possibleTransform.position;
                    npcMovement.targetDestination = possibleTransform;
                    npcMovement.navMeshAgent.Resume();
                    isWalking = true;
                    npcMovement.StartWalking();
                }

            }
            else if (npcMovement.navMeshAgent.remainingDistance <= stopDistance)
            {
                isWalking = false;
                ReachedDestination(npcMovement);
            }
            else
            {
                isWalking = true;
            }

            foreach (Animator anim in npcMovement.anims)
            {
                anim.SetBool("walking", isWalking);
            }
            if (npcMovement.thoughtBubble.activeSelf)
            {
                thoughtBubbleNearby = true;
            }
            // NPCs within 5 units of the player may host a bubble.
            if (Mathf.Abs(Vector3.Distance(npcMovement.transform.position, PlayerMovement.instance.transform.position)) < 5)
            {
                potentialHosts.Add(npcMovement);
            }
        }
        bubbleTimer += Time.deltaTime;
        // A bubble appears at most once every 5 seconds, and only when no NPC checked this frame
        // is showing one and there are thoughts to pick from; otherwise the timer keeps running.
        if (potentialHosts.Count > 0 && !thoughtBubbleNearby && bubbleTimer > 5)
        {
            if (thoughtText.Count > 0)
            {
                bubbleTimer = 0;
                potentialHosts[UnityEngine.Random.Range(0, potentialHosts.Count)].ShowBubble();
            }

        }
    }

    void ReachedDestination(NPCMovement npc)
    {
        npc.StopWalking();
        npc.targetDestination = null;
        // Decided before stopping: an NPC farther than 80 units from the player is moved onto a
        // random spawn-ring destination, if one exists, by setting its transform.
        bool moreDistantDestination = TooFarAway(npc.transform);
        if (npc.navMeshAgent.isOnNavMesh)
        {
            npc.navMeshAgent.Stop();

        }
        if (moreDistantDestination)
        {
            Transform moreDistant = MoreDistantDestinations(npc.transform.position);
            if (moreDistant != null)
            {
                npc.transform.position = moreDistant.position;
            }
            AddNPC(npc);
        }
        else
        {
            AddNPC(npc);
        }
    }
    void AddNPC(NPCMovement npc)
    {
        // At night, while more than 10 NPCs are active, each arriving NPC is deactivated into
        // sleepingNpcs. With 15 active, the next five arrivals are parked and 10 remain.
        if(DayNightCycleBehaviour.instance.timeOfDay == DayNightCycleBehaviour.TimeOfDay.nighttime && npcs.Count > maxNightTimeCreatuers){
            npcs.Remove(npc);
            sleepingNpcs.Add(npc);
            npc.gameObject.SetActive(false);
        }
        else if (!npcs.Contains(npc))
        {
            npcs.Add(npc);
        }
    }
    bool TooFarAway(Transform t)
    {
        return Mathf.Abs(Vector3.Distance(t.position, PlayerMovement.instance.transform.position)) > maxDistanceToPlayer;
    }
    bool LittleBitAway(Transform t)
    {
        // True only for points strictly between 80 and 160 units from the player.
        return Mathf.Abs(Vector3.Distance(t.position, PlayerMovement.instance.transform.position)) > maxDistanceToPlayer && Mathf.Abs(Vector3.Distance(t.position, PlayerMovement.instance.transform.position)) < maxDistanceToPlayer *2;
    }
    public List<string> specialSentences = new List<string>();
    public string windySentence = "It is very windy.";
    public string rainySentence = "It's raining.";
    public string snowySentence = "It's snowing.";
    /// <summary>
    /// Untranslated copies of the weather sentences; ShowBubble offers a weather sentence only when
    /// its field differs from these.
    /// </summary>
    public string windySentenceOriginal = "It is very windy.";
    public string rainySentenceOriginal = "It's raining.";
    public string snowySentenceOriginal = "It's snowing.";
    /// <summary>
    /// Brings every sleeping NPC back into npcs and reactivates it, then empties the list.
    /// </summary>
    public void WakeUp(){
        foreach(NPCMovement npc in sleepingNpcs){
            npcs.Add(npc);
            npc.gameObject.SetActive(true);
        }
        sleepingNpcs.Clear();
    }
}
