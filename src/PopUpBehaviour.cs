/*
 * Makes a scene object a clickable vocabulary item. Its GameObject name is the word that is
 * checked in LocalizationManager and passed to PopUpObject.Pop. Awake strips a trailing instance
 * suffix so copies share one word. Start registers the object's renderers and their shared
 * materials with PopUpObject, whose CreateOutlineMaterials builds outlined copies from them.
 * Hovering swaps the cursor and clicking opens the pop-up. All of this is skipped when
 * BaseSceneBehaviour.instance was null at Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class PopUpBehaviour : MonoBehaviour
{
    /// <summary>
    /// Set false only when hovering an untranslated name. After that, clicks on this object do
    /// nothing.
    /// </summary>
    private  bool                       hasTranslation              = true;

    private  CursorMode                 cursorMode;
    public   Vector2                    hotSpot                     = Vector2.zero;

    /// <summary>
    /// When true, a click leaves the player free to move; when false, the click freezes the player
    /// in place.
    /// </summary>
    public   bool                       moveHere                    = false;
    private  bool                       noBaseScene                 = false;
    public   bool                       isBusStop                   = false;
    public   List<MeshRenderer>         meshes                      = new List<MeshRenderer>();

    void Awake()
    {
        if(BaseSceneBehaviour.instance == null) {
            noBaseScene = true;
        }
        // For example, "tree (3)" becomes "tree". Requiring bracket > 0 leaves names that begin
        // with "(" untouched.
        if(name.EndsWith(")")) {
            int bracket = name.LastIndexOf('(');
            if(bracket > 0) {
                name = name.Substring(0, bracket).TrimEnd();
            }
        }
    }

    void Start()
    {
        // Sea objects are neither registered nor given outline materials.
        if(name.Contains("sea")) {
            return;
        }
        MeshRenderer[]  ownMeshes   = GetComponents<MeshRenderer>();
        MeshRenderer[]  childMeshes = GetComponentsInChildren<MeshRenderer>(); 
        foreach(var mesh in ownMeshes) {
            meshes.Add(mesh);
        }
        foreach(var mesh in childMeshes) {
            meshes.Add(mesh);
        }
        foreach(var mesh in meshes) {
            Material[]           materials = mesh.sharedMaterials;
            for(int i = 0; i < materials.Length; i++) {
                // Only distinct materials go into the shared list, because outline copies are
                // later paired with these by name.
                if(!PopUpObject.instance.originalMaterials.Contains(materials[i])) {
                    PopUpObject.instance.originalMaterials.Add(materials[i]);
                }
            }
        }
        PopUpObject.instance.popUpBehaviours.Add(this);
    }

    void OnMouseEnter()
    {
        if(noBaseScene) {
            return;
        }
        if(!PlayerMovement.instance.canMove) {
            return;
        }
        if(!LocalizationManager.instance.HasTranslation(name)) {
            hasTranslation = false;
            return;
        }
        Cursor.SetCursor(BaseSceneBehaviour.instance.selectedTexture, hotSpot, cursorMode);
    }

    void OnMouseExit()
    {
        if(noBaseScene) {
            return;
        }
        Cursor.SetCursor(BaseSceneBehaviour.instance.normalTexture, hotSpot, cursorMode);
    }
    void OnMouseUpAsButton()
    {
        if(noBaseScene) {
            return;
        }
        // A click is ignored over UI, while movement is locked, while PopUpObject.canPop is false,
        // or while a pop-up is already open.
        if(!hasTranslation || EventSystem.current.IsPointerOverGameObject() || !PlayerMovement.instance.canMove || !PopUpObject.instance.canPop || PlayerMovement.instance.showingPopUp) {
            return;
        }
        PlayerMovement.instance.showingPopUp = true;
        if(!moveHere) {
            // Unless moveHere is set, movement is frozen and the agent's destination is set to its
            // own position. PopUpObject.Hide sets canMove back to true.
            PlayerMovement.instance.canMove = false;
            PlayerMovement.instance.navMeshAgent.destination = PlayerMovement.instance.transform.position;
            PlayerMovement.instance.navMeshAgent.Stop();
        }
        if(hasTranslation) {
            PopUpObject.instance.Pop(name, gameObject, isBusStop);
        }
    }
}
