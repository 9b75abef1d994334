/*
 * Serializable save data holding the last position, vocabulary lists, sentences already used, and
 * progress and display flags.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class SaveGameInfo
{
    public Vector3 lastPosition;
    public List<string> vocabOriginal = new List<string>();
    public List<string> vocabTranslated = new List<string>();
    public List<string> nativeScriptDic = new List<string>();
    /// <summary>
    /// NPCDialogue reads each entry as a speaker name, then ':' and text, with any answer after
    /// '('.
    /// </summary>
    public List<string> usedSentences = new List<string>();
    //STATISTICS AND OTHER STATES
    public bool alreadyKnowsRainWord;
    public bool alreadyKnowsSnowWord;
    public bool alreadyKnowsWindWord;
    public bool hasMousedOverPurpleWord;
    public bool hasClickedPurpleWord;
    public string chosenLanguage;
    public bool showNativeScript;
    public bool learningEnglish;
    
}
