/*
 * Gates a district boundary by how many words the player has learned. Each bridge registers itself
 * with the shared player movement. That movement calls ValidPosition to test clicked points and
 * CheckWordCount to explain a blocked bridge through the shared tutorial panel and text.
 */
using UnityEngine;
using UnityEngine.UI;

public class BrokenBridgeBehaviour : MonoBehaviour {
    public int districtNumber;
    /// <summary>
    /// Set once the talk tutorial has shown, so it appears at most once per bridge.
    /// </summary>
    bool hasShownCharTutorial;
    void Start () {
        PlayerMovement.instance.brokenBridgeBehaviours.Add (this);
    }

    public void CheckWordCount () {
        PlayerMovement.instance.Stop ();
        PlayerMovement.instance.moveTutorial.SetActive (true);
        if (districtNumber == 2) {
            PlayerMovement.instance.moveTutorialText.text = "That's it for the Kickstarter demo I'm afraid,\nback the game to see more!";
            return;
        }
        // Doubles the threshold until it reaches the learned count. For example, a base of 10 with
        // 25 words goes 10, 20, 40, so diff is 15; exactly 20 words stops at 20, so diff is 0.
        int requiredWords = GateProgressBehaviour.instance.requiredWordsPerDistrict;
        while (PlayerManager.instance.saveGameInfo.vocabOriginal.Count > requiredWords) {
            requiredWords *= 2;
        }
        int diff = requiredWords - PlayerManager.instance.saveGameInfo.vocabOriginal.Count;
        // A diff of 0 or 1 uses the singular wording.
        if (diff > 1) {
            PlayerMovement.instance.moveTutorialText.text = "You need to learn " + diff + " more words to fix the bridge";
        } else {
            PlayerMovement.instance.moveTutorialText.text = "You need to learn " + diff + " more word to fix the bridge";
        }

        PlayerMovement.instance.moveTutorialText.color = Color.black;
    }

    public bool ValidPosition (Vector3 hitPoint) {

        // District 1 allows clicks up to z 137.5 and district 2 up to z 227.5; any other district
        // number allows every point.
        if (districtNumber == 1) {
            // The talk tutorial fires only before any sentence has been used, once the click
            // passes z 50.
            if (PlayerManager.instance.saveGameInfo.usedSentences.Count == 0 && hitPoint.z > 50 && !hasShownCharTutorial) {
                ClickOnCharTutorial ();
            }

            if (hitPoint.z > 137.5f) {
                return false;
            } else {
                return true;
            }
        }

        if (districtNumber == 2) {

            if (hitPoint.z > 227.5f) {
                return false;
            } else {
                return true;
            }
        }
        return true;
    }

    void ClickOnCharTutorial () {
        hasShownCharTutorial = true;
        PlayerMovement.instance.moveTutorialText.color = Color.black;
        PlayerMovement.instance.moveTutorial.SetActive (true);
        PlayerMovement.instance.moveTutorialText.text = "Click on this character to talk to them";

    }
}
