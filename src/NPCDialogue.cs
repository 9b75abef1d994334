/*
 * Prepares one character's dialogue from saved progress. Start registers the character with
 * AssignDialogueBehaviour. Init, called later, runs UpdateText and then UpdateLocation: UpdateText
 * drops conditional lines that the player's earlier answer rules out and may force a location, and
 * UpdateLocation trims the dialogue to the current stage and moves the character. Both read
 * PlayerManager's usedSentences, and forcePosition carries state from the first method to the
 * second, so the order matters.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class NPCDialogue : MonoBehaviour
{
    public GameObject ui;
    public List<string> dialogue = new List<string>();
    public List<Vector3> characterLocations = new List<Vector3>();
    public List<int> sentencesPerLocation = new List<int>();
    // Use this for initialization
    void Start()
    {
        AssignDialogueBehaviour.instance.npcDialgues.Add(this);
    }

    public void Init()
    {
        ui = transform.Find("UI").gameObject;
        // A character with no lines hides its UI and skips both updates.
        if (dialogue.Count == 0)
        {
            ui.SetActive(false);
            return;
        }
        UpdateText();
        UpdateLocation();
    }

    void OnMouseEnter()
    {
        // The highlight cursor appears only while the UI is active and the player can move;
        // leaving always restores the normal cursor.
        if (!ui.activeSelf || !PlayerMovement.instance.canMove)
        {
            return;
        }
        Cursor.SetCursor(BaseSceneBehaviour.instance.selectedTexture, Vector2.zero, CursorMode.Auto);
    }

    void OnMouseExit()
    {
        Cursor.SetCursor(BaseSceneBehaviour.instance.normalTexture, Vector2.zero , CursorMode.Auto);
    }
    /// <summary>
    /// UpdateText sets this when a kept conditional line names a location digit; UpdateLocation
    /// then uses that digit instead of the computed index.
    /// </summary>
    bool forcePosition;
    int forcePositionNumber = 0;
    public void UpdateLocation()
    {
        if (characterLocations.Count > 0)
        {
            int howMuchHasCharSpoken = 0;
            // Counts the saved sentences whose text starts with this object's name.
            foreach (string sentence in PlayerManager.instance.saveGameInfo.usedSentences)
            {
                if (sentence.StartsWith(this.name))
                {
                    howMuchHasCharSpoken += 1;
                }
            }
            int index = 0;
            int counter = 0;
            // Finds the first stage whose running total exceeds the spoken count. With
            // sentencesPerLocation [2,3] and 3 sentences spoken, the totals 2 and then 5 give
            // index 1; if every stage is used up, index stays 0. The list needs at least one
            // entry.
            for (int i = 0; i < sentencesPerLocation.Count; i++)
            {

                counter += sentencesPerLocation[i];
                if (counter > howMuchHasCharSpoken)
                {
                    index = i;
                    break;
                }
            }
            //only say the words up until this point
            int toSayNow = sentencesPerLocation[index];
            List<string> currentlyToSay = new List<string>();
            // Keeps the first entries of dialogue up to that stage's count, and stops early if
            // dialogue is shorter.
            for (int i = 0; i < toSayNow; i++)
            {
                if (i >= dialogue.Count)
                {
                    break;
                }
                currentlyToSay.Add(dialogue[i]);
            }
            dialogue.Clear();
            dialogue.AddRange(currentlyToSay);
            
            if(forcePosition){
                index = forcePositionNumber;
            }
            transform.localPosition = characterLocations[index];
            Debug.Log("this char has spoken " + howMuchHasCharSpoken + " sentences already :" + this.name + "  index of their current location is: " + index + " force position?"+ forcePosition);
        }
    }
    public void UpdateText()
    {
        bool requiredAnswerBefore = false;
        string answeringChar = string.Empty;
        string requiredAnswer = string.Empty;
        List<string> alreadyDoneQuestions = new List<string>();
        // Only leading lines are checked: the scan stops at the first line that has no '(' or no
        // '+' after it. Each later match overwrites answeringChar and requiredAnswer.
        foreach (string l in dialogue)
        {
            if (l.Split('(').Length > 1)
            {
                string requiredSentence = l.Split('(')[1];
                if (requiredSentence.Contains("+"))
                {
                    alreadyDoneQuestions.Add(l);
                    requiredAnswerBefore = true;
                    string[] names = requiredSentence.Split('+');
                    answeringChar = names[0];
                    requiredAnswer = names[1];
                }
                else
                {
                    break;
                }
            }
            else
            {
                break;
            }
        }
        if(!requiredAnswerBefore){
            return;
        }
            
            Debug.Log(this.name + " requires answer? " + requiredAnswerBefore + "| answercharacter: " + answeringChar+"| requiredAnswer:" + requiredAnswer);
        bool playerAnswered = false;
        string playerAnswer = string.Empty;
        // A saved sentence counts as the answer when its text before ':' equals answeringChar and
        // its part after '(' has no '+'; the last such sentence wins.
        foreach (string s in PlayerManager.instance.saveGameInfo.usedSentences)
        {
            string sentenceChar = s.Split(':')[0];
            if (sentenceChar.Equals(answeringChar))
            {
                if(s.Split('(').Length > 1){
                    string ans = s.Split('(')[1];
                    if(!ans.Contains("+")){
                        playerAnswered= true;
                        playerAnswer = ans.Replace(")", string.Empty);
                    } 
                } 
            }
        }
        if( playerAnswered){
            foreach (string s in alreadyDoneQuestions)
            {
                // Example: the line Croc: hi (Owl+1red) with the saved sentence Owl: pick (red)
                // gives the answer red), which the line contains, so the 1 after '+' is parsed
                // into forcePositionNumber. A non-digit there leaves forcePosition false.
                playerAnswer = playerAnswer.Trim().Replace(")", string.Empty)+")";
                if (s.Contains(playerAnswer))
                {
                    forcePosition = int.TryParse(s.Split('+')[1].Substring(0,1), out forcePositionNumber);
                }
                else if (!s.Contains(playerAnswer))
                {
                    Debug.Log("removing this sentence from crocodile" + s + " players answer" + playerAnswer);
                    dialogue.Remove(s);
                }
            }
        }else{
            Debug.Log(this.name + "does not have answered questions");
            // With no saved answer, every conditional line is removed.
            foreach (string s in alreadyDoneQuestions){
                dialogue.Remove(s);
        }
    }
    }
}
