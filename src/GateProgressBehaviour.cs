/*
 * Repairs bridges according to vocabulary size: each 15 learned words swaps one broken bridge for
 * the fixed bridge at the same list index. The first call sets every bridge to broken, and later
 * calls only fix more. CurrentBrokenBridge returns the first broken bridge that is still active.
 */
using System.Collections.Generic;
using UnityEngine;

public class GateProgressBehaviour : MonoBehaviour {

    public static GateProgressBehaviour instance;

    private bool inited;
    internal int requiredWordsPerDistrict = 15;
    
    public List<GameObject> brokenBridges = new List<GameObject>();

    public List<GameObject> fixedBridges = new List<GameObject>();

    void Awake() {
        instance = this;
    }
    
    public void UpdateWordCount() {
        // Integer division, so 32 words give 2 areas and bridges 0 and 1 are fixed.
        int unlockedAreas = PlayerManager.instance.saveGameInfo.vocabOriginal.Count / requiredWordsPerDistrict;
        Debug.Log($"{unlockedAreas} --- unlocked areas");
        
        if (!inited) { // to prevent bridges popping into existence when re-entering the scene
            foreach (GameObject b in brokenBridges) {
                b.SetActive(true);
            }
            foreach (GameObject b in fixedBridges) {
                b.SetActive(false);
            }
            // inited stays true on this instance, so bridges fixed earlier are never set back to
            // broken.
            inited = true;
        }
        
        for (int i = 0; i < unlockedAreas; i++) {
            // Counts beyond the list are ignored, and fixedBridges needs an entry for every
            // brokenBridges index used.
            if (i >= brokenBridges.Count) {
                break;
            }
            brokenBridges[i].SetActive(false);
            fixedBridges[i].SetActive(true);
        }
    }
    
    // find the bridge that is in front of the player, i.e. active in the scene
    public BrokenBridgeBehaviour CurrentBrokenBridge() {
        // List order decides the result, and null is returned when no broken bridge is active.
        for (int i = 0; i < brokenBridges.Count; i++) {
            if (brokenBridges[i].activeInHierarchy) {
                return brokenBridges[i].GetComponent<BrokenBridgeBehaviour>();
            }
        }

        return null;
    }
}
