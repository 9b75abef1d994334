/*
 * Moves the player on a NavMesh by mouse click. On each release, a raycast sends the agent either
 * to the clicked floor point or toward a clicked NPC. An NPC reached within a size-based distance
 * hands its dialogue over to the scene. Update runs a chain of early exits (pointer over UI, open
 * pop-up, movement locked, camera drag) before handling any input. It also keeps the walking flag,
 * the footstep sound and the animator in step with the agent. PopUpBehaviour and PopUpObject reach
 * this component through the static instance and set canMove and showingPopUp to freeze and
 * release movement around a pop-up.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.AI;

public class PlayerMovement : MonoBehaviour
{
    public  NavMeshAgent                    navMeshAgent;

    private Transform                       targetedNPC;
    private Ray                             shootRay;
    private RaycastHit                      shootHit;

    private Animator                        anim;

    public  GameObject                      moveTutorial;
    public  TMPro.TextMeshProUGUI           moveTutorialText;
  
    internal bool                           walking;
    private bool                            npcClicked;
    private float                           nextFire;
    /// <summary>
    /// Base distance; each NPC click derives currentStopDistance from it.
    /// </summary>
    internal float                          stopDistance    = 2f;
    internal float                          currentStopDistance;
    private float                           npcSize;
    public  bool                            canMove         = true;
    public  Vector3                         lastPosition;
    public  Camera                          cam;
    public  bool                            showingPopUp;
    [HideInInspector]
    public List<BrokenBridgeBehaviour>      brokenBridgeBehaviours = new List<BrokenBridgeBehaviour>();
    public  static PlayerMovement           instance;

    private void Awake()
    {
        instance            = this;
        moveTutorialText    = moveTutorial.GetComponent<TMPro.TextMeshProUGUI>();
        anim                = GetComponentInChildren<Animator>();
        anim.SetInteger("walkType", 0);
        navMeshAgent = GetComponent<NavMeshAgent>();

        // A saved position of exactly Vector3.zero counts as no saved position. The null check
        // covers a scene where PlayerManager.instance is unset.
        if(PlayerManager.instance != null && PlayerManager.instance.saveGameInfo.lastPosition != Vector3.zero) {
            Vector3 offset  = PlayerManager.instance.saveGameInfo.lastPosition - transform.position;
            // The camera moves by the same offset as the player, which keeps their framing.
            // Example: player at (0,0,0) and saved (10,0,5) moves the camera by (10,0,5).
            cam.transform.position += offset;
            Debug.Log(PlayerManager.instance.saveGameInfo.lastPosition);
            // The agent is switched off while the transform is set directly and then back on, so
            // it resumes from the new spot rather than the old one.
            navMeshAgent.enabled        = false;
            transform.position          = PlayerManager.instance.saveGameInfo.lastPosition;
            navMeshAgent.enabled        = true;
            canMove = true;
        }
    }

    void Update()
    {
        // Pointer-over-UI frames are ignored entirely, including the click that would close a
        // pop-up.
        if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) {	
            return;		
        }

        // While a pop-up is shown, a press only closes it and ends the frame. Hide clears
        // showingPopUp after 0.1 s, which stops PopUpBehaviour from reopening a pop-up on the
        // release of that same click.
        if(showingPopUp  && Input.GetMouseButtonDown(0)) {
            PopUpObject.instance.Hide();
            return;   
        }

        if(!canMove) {
            return;
        }

        if(CameraBehaviour.instance.isDragging) {
            return;
        }

        // Walking ends only inside the stopping distance, and only when there is no path or the
        // velocity is effectively zero. Any larger remaining distance marks the player as walking.
        if(navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance) {
            if(!navMeshAgent.hasPath || Mathf.Abs(navMeshAgent.velocity.sqrMagnitude) < float.Epsilon) {
                AudioManagerBehaviour.instance.StopWalking();
                walking = false;
            }
        }
        else {
            walking = true;
        }

        // The arrival check for a clicked NPC runs every frame before new input, until MoveToNPC
        // clears npcClicked.
        if(npcClicked) {
            MoveToNPC();
        }

        bool        clickedOnTheFloor = false;
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);

        if (Input.GetMouseButtonUp(0))
        {
            // The footstep sound starts on every release, even one that is refused below. The idle
            // check above stops it again once the agent is not moving.
            lastPosition = this.transform.position;
            AudioManagerBehaviour.instance.StartWalking();
            RaycastHit          shootHit;
            if(Physics.Raycast(ray, out shootHit, 100)) {

                // Hits on anything whose name contains "sea" are refused.
                if(shootHit.transform.name.Contains("sea")) {
                    return;
                }
                // While a broken bridge is current, a point it rejects cancels the move and runs
                // the bridge's word-count check instead.
                if(GateProgressBehaviour.instance.CurrentBrokenBridge() != null && !GateProgressBehaviour.instance.CurrentBrokenBridge().ValidPosition(shootHit.point)) {
                    GateProgressBehaviour.instance.CurrentBrokenBridge().CheckWordCount();
                    return;
                }
                // Any click except one on a thought bubble lets a stopped NPC continue.
                if(NPCMovementManager.instance.currentStoppedNPC != null && !shootHit.collider.CompareTag("ThoughtBubble")) {
                    NPCMovementManager.instance.currentStoppedNPC.Continue();
                }
                if(shootHit.collider.CompareTag("NPC")) {
                    AudioManagerBehaviour.instance.PlayUiSound("click");
                    targetedNPC = shootHit.transform;
                    // The agent aims 0.5 units below the NPC's pivot.
                    navMeshAgent.destination = new Vector3(targetedNPC.position.x, targetedNPC.position.y - 0.5f, targetedNPC.position.z);
                    
                    npcClicked = true;
                    navMeshAgent.Resume();
                    npcSize = shootHit.transform.GetComponent<CapsuleCollider>().bounds.size.magnitude;
                    // The stop distance grows with the diagonal of the NPC's collider bounds. A
                    // diagonal of 3 gives 2 + 3 − 2.5 = 2.5 units, and a diagonal of 1.5 gives
                    // 1.0.
                    currentStopDistance = stopDistance + npcSize - 2.5f;
                }
                else {
                    clickedOnTheFloor = true;
                    AudioManagerBehaviour.instance.PlayUiSound("walkClick");
                    walking = true;
                    npcClicked = false;
                    navMeshAgent.destination = shootHit.point;
                    navMeshAgent.Resume();
                }
            }
        }

        anim.SetBool("walking", walking);
    }

    /// <summary>
    /// Arrival uses straight-line distance, not path length. On arrival the player stops and faces
    /// the NPC, and the NPC turns over one second to the player's yaw plus 90°. Any dialogue lines
    /// are appended to ConceptSceneBehaviour.dialogueString before BaseSceneBehaviour continues.
    /// NPCs whose names do not start with "Color" lose their lines and hide their UI, so they speak
    /// once. "Color" NPCs keep their lines for later visits. Clearing targetedNPC stops this check
    /// from firing again.
    /// </summary>
    private void MoveToNPC() {
        if(targetedNPC == null) {
            return;
        }
        if(Vector3.Distance(transform.position, targetedNPC.position) < currentStopDistance) {
            walking = false;
            AudioManagerBehaviour.instance.StopWalking();
            npcClicked                                      = false;
            NPCDialogue         npcDialogue                 = targetedNPC.GetComponent<NPCDialogue>();
            LeanTween.rotateY(targetedNPC.gameObject, transform.rotation.eulerAngles.y + 90f , 1).setEase(LeanTweenType.easeInOutSine);
            ConceptSceneBehaviour.npcPosition               = targetedNPC.position;
            navMeshAgent.Stop();
            transform.LookAt(targetedNPC);
            if(npcDialogue.dialogue.Count > 0) {
                ConceptSceneBehaviour.dialogueString.AddRange(npcDialogue.dialogue);
                if(!targetedNPC.name.StartsWith("Color")) {
                    npcDialogue.dialogue.Clear();
                    npcDialogue.ui.SetActive(false);
                }
                BaseSceneBehaviour.instance.Continue();
            }
            targetedNPC = null;
        }
    }

    /// <summary>
    /// Cancels any pending NPC approach and halts the agent. Its destination is left unchanged.
    /// </summary>
    public void Stop() {
        targetedNPC                     = null;
        walking                         = false;
        AudioManagerBehaviour.instance.StopWalking();
        npcClicked                      = false;
        navMeshAgent.Stop();
    }
}
