/*
 * Loads an Ink story from a JSON text asset, and UpdateText collects its continued lines into
 * dialogueStrings, again whenever GoToKnot jumps to a knot. TypeText is a coroutine that sizes the
 * speech bubble to the line length and types the line character by character with talk sounds. It
 * then rewrites the whole line with rich-text markup: the word being learned in red and the
 * player's known vocabulary in a random purple inside a link tag. Known words come from
 * PlayerManager's save, ConceptDictionary.synonyms and LocalizationManager translations.
 * busyTyping is true while a line is being typed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Ink.Runtime;
using TMPro;
using UnityEngine;

public class DialogueManager : MonoBehaviour {
    [SerializeField] private TextAsset inkJsonAsset;
    internal Story story;
    
    public List<string> dialogueStrings = new List<string>();

    public static DialogueManager instance;

    internal bool busyTyping;

    public TextMeshProFont currentNativeFont;

    public TextMeshProFont cyrillicFont;
    public TextMeshProFont chineseFont;
    public TextMeshProFont japaneseFont;
    public TextMeshProFont koreanFont;
    public TextMeshProFont latinFont;
    public TextMeshProFont greekFont;

    internal string currentABC;

    internal string cyrillicABC = "БГД";
    internal string chineseABC = "汉字";
    internal string greekABC = "αβγ";
    internal string japaneseABC = "漢字";
    internal string koreanABC = "通";
    
    private float typingSpeed = 0.02f;

    void Awake() {
        instance = this;
        
        // The story is built and its first lines are read in Awake, so dialogueStrings is filled
        // before other scripts' Start methods run.
        story = new Story(inkJsonAsset.text);
        UpdateText();
    }

    public void GoToKnot(string knot)
    {
        // Resets the Ink state before the jump, so each knot starts from a fresh story state.
        story.ResetState();
        story.ChoosePathString(knot);
        UpdateText();
    }
    
    /// <summary>
    /// Only this array splits at the apostrophe, which the word-for-word text keeps inside its
    /// tokens. The two token lists are matched by index, so their splits must line up.
    /// </summary>
    public static char[] sepperators = new char[] {' ', '-', '*', ',', '_', '、', '_', '\'', '。'}; // zhongwen
    public static char[] sepperatorsWordForWord = new char[] {' ', '-', '*', ',', '_', '、', '_', '。'};
    
    public void UpdateText()
    {
        dialogueStrings.Clear();
        
        if (AnalyticsManager.instance != null) AnalyticsManager.instance.levelCount = 0;
        
        // Reads at most 300 lines per call; once canContinue is false, the remaining passes do
        // nothing.
        int lines = 300;
        for (int i = 0; i < lines; i++)
        {
            if (!story.canContinue) {
                continue;
            }
            string dialogue = story.Continue();
            dialogueStrings.Add(dialogue);
        }
    }
    
    public IEnumerator TypeText(string dialogue, string wordForWordDialogue, TextMeshProUGUI speechBubble, string wordToLearn=null, bool instant=false) { 
        
        busyTyping = true;
        
        speechBubble.text = string.Empty;
        
        RectTransform parentRect = speechBubble.transform.parent.GetComponent<RectTransform>();
        // The bubble is reset to 202x22, then set to width 270 for lines over 27 characters and
        // 278 otherwise.
        parentRect.sizeDelta = new Vector2(202, 22);

        int counter = dialogue.Length;
        float speed = typingSpeed;
        if (counter > 27) {
            parentRect.sizeDelta = new Vector2(270, parentRect.rect.height);
        }
        else {
            for (int i = 0; i < counter; i++) {
                parentRect.sizeDelta = new Vector2(278, parentRect.rect.height);
            }
        }
        // Adds one 24-unit row per full 27 characters, so a 60-character line gets two extra rows.
        int extraLines = counter / 27;
        for (int i = 0; i < extraLines; i++)
        {
            parentRect.sizeDelta = new Vector2(parentRect.rect.width, parentRect.rect.height + 24);
        }

        // The body runs at most once because it ends by setting instant to true, and passing
        // instant=true skips typing altogether.
        while (!instant)
        {
            float frameRate = FrameRateBehaviour.instance.frameRate;
            // Scales the delay by measured fps over the 60 target, so at 30 fps the 0.02 s delay
            // becomes 0.01 s.
            speed = speed / Application.targetFrameRate * frameRate;

            int charCount = 0;
            foreach (char c in dialogue) {
                // Asterisks, apostrophes and underscores are typed with the same size-1 markup
                // that replaces them in the final text, so the layout does not jump when that text
                // is set.
                if (c.Equals('*')) {
                    string textS = "<size=1>" + c + "</size>";
                    speechBubble.text += textS;
                }
                else if (c.Equals('\'')) {
                    // hack to center after using asterisks
                    string textS = "<size=1> </size>" + c + "<size=1> </size>";
                    speechBubble.text += textS;
                }
                else if (c.Equals('_')) {
                    string textS = "<size=1> </size>";
                    speechBubble.text += textS;
                }
                else {
                    speechBubble.text += c;
                }
                yield return new WaitForSeconds(speed);
                counter++;

                // The talk sound plays on characters 0, 15, 30 and so on.
                if (charCount % 15 == 0) {
                    AudioManagerBehaviour.instance.PlayTalkSound();
                }

                charCount++;
                if (instant) {
                    break;
                }
            }

            instant = true;
        }

        bool hasWordForWordDialogue = !string.IsNullOrEmpty(wordForWordDialogue);
        if (wordToLearn != null) {
            
            // Capitalises the first letter when the exact form is missing, which requires
            // wordToLearn to be non-empty.
            if (!dialogue.Contains(wordToLearn)) { // because of the translation dictionary words could start with a lower case letter
                wordToLearn = wordToLearn.Substring(0, 1).ToUpper() + wordToLearn.Substring(1, wordToLearn.Length-1);
            }

            // With word-for-word text, only whole words match via \b; otherwise the plain Replace
            // also hits inside longer words.
            if (hasWordForWordDialogue) {
                string newWord = "<color=#ff0000ff>" + wordToLearn + "</color>";
                string pattern = $@"\b{Regex.Escape(wordToLearn)}\b";
                dialogue = Regex.Replace(dialogue, pattern, newWord);
            }
            else {
                dialogue = dialogue.Replace(wordToLearn, "<color=#ff0000ff>" + wordToLearn + "</color>");
            }
        }
        if (!string.IsNullOrEmpty(wordForWordDialogue)) { // add colours to words player knows for *word for word*
            string[] wordForWordSplitted = wordForWordDialogue.Split(sepperatorsWordForWord);
            string[] splittedDialogue = dialogue.Split(sepperators);
            // Pairs the i-th word-for-word token with the i-th displayed token and stops at the
            // shorter list.
            for (int i = 0; i < wordForWordSplitted.Length && i < splittedDialogue.Length; i++) {
                string word = wordForWordSplitted[i];
                word = RemovePunctuation(word);
                // A '+' joins the parts of a multi-word token and becomes a space so the token
                // matches vocabulary entries.
                word = word.Replace("+", " ");
                string synWord = string.Empty;
                // Looks the word up in both directions of the synonym map. ContainsKey is checked
                // second, so its value wins when the word is both a key and a value.
                if (ConceptDictionary.synonyms.ContainsValue(word)) {
                    synWord = ConceptDictionary.synonyms.FirstOrDefault(x => x.Value == word).Key;
                }
                if (ConceptDictionary.synonyms.ContainsKey(word)) {
                    synWord = ConceptDictionary.synonyms[word];
                }
                if (PlayerManager.instance.saveGameInfo.vocabOriginal.Contains(word)
                    || PlayerManager.instance.saveGameInfo.vocabOriginal.Contains(synWord)
                    ) {
                    string dialogueWord = RemovePunctuation(splittedDialogue[i]);
                    // Integer Range(0, 5) gives 0 to 4, so red is 0.6 to 1.0 in 0.1 steps with
                    // blue fixed at 0.8: a per-word purple shade.
                    string openTag = ColorUtility.ToHtmlStringRGBA(new Vector4(0.6f + UnityEngine.Random.Range(0, 5) / 10f, 0, 0.8f, 1));
                    openTag = "<color=#" + openTag + ">" + "<link=id_01>";
                    string newWord = openTag + dialogueWord + "</link></a></color>";
                    string pattern = $@"\b{Regex.Escape(dialogueWord)}\b";
                    // Replaces every whole-word occurrence of that displayed word, not only the
                    // one at position i.
                    dialogue = Regex.Replace(dialogue, pattern, newWord);
                    ConceptSceneBehaviour.instance.PurpleWordTutorial();
                }
            }
        }
        else { // when highlighting word that player know in the dialogue 
               
            // Without word-for-word text, each known original word, or its synonym key, is
            // translated and highlighted wherever it appears.
            foreach (string w in PlayerManager.instance.saveGameInfo.vocabOriginal) {
                string wordToCheck = w;
                if (ConceptDictionary.synonyms.ContainsValue(w)) {
                    wordToCheck = ConceptDictionary.synonyms.FirstOrDefault(x => x.Value == w).Key;
                }

                string translation = LocalizationManager.instance.Translate(wordToCheck, true);

                string openTag = ColorUtility.ToHtmlStringRGBA(new Vector4(0.6f + UnityEngine.Random.Range(0, 5) / 10f, 0, 0.8f, 1));
                openTag = "<color=#" + openTag + ">" + "<link=id_01>";
                string newWord = openTag + translation + "</link></a></color>";
                string pattern = $@"\b{Regex.Escape(translation)}\b";
                dialogue = Regex.Replace(dialogue, pattern, newWord);
                // After a match, the translation still appears inside the new tag, so the
                // capitalised retry runs only when the lower-case form was found nowhere.
                if (!dialogue.Contains(translation)) { // because of the translation dictionary words could start with a lower case letter
                    translation = translation.Substring(0, 1).ToUpper() + translation.Substring(1, translation.Length-1);
                    pattern = $@"\b{Regex.Escape(translation)}\b";
                    newWord = openTag + translation + "</link></a></color>";
                    dialogue = Regex.Replace(dialogue, pattern, newWord);
                }
            
                if (dialogue.Contains(translation)) {
                    ConceptSceneBehaviour.instance.PurpleWordTutorial();
                }
            }
        }
            
        dialogue = dialogue.Replace("*", "<size=1> </size>");
        dialogue = dialogue.Replace("'", "<size=1> </size>'<size=1> </size>");
        // The link id contains an underscore, so it is renamed while underscores become size-1
        // spaces, then restored, keeping the link tag intact.
        dialogue = dialogue.Replace("id_01", "id-01");
        dialogue = dialogue.Replace("_", "<size=1> </size>");
        dialogue = dialogue.Replace("id-01", "id_01");
        
        speechBubble.text = dialogue;
        instant = false;
        busyTyping = false;
    }

    /// <summary>
    /// Strips the listed punctuation and trims, so displayed and word-for-word tokens compare
    /// equal.
    /// </summary>
    public static string RemovePunctuation(string word) {
        word = word.Replace(".", string.Empty);
        word = word.Replace(",", string.Empty);
        word = word.Replace("!", string.Empty);
        word = word.Replace("?", string.Empty);
        word = word.Replace("*", string.Empty);
        word = word.Replace("_", string.Empty);
        word = word.Replace("。", string.Empty);
        word = word.Replace("、", string.Empty);
        word = word.Trim();
        return word;
    }

    public static string RemoveWordForWordPunctuation(string word) {
        word = word.Replace("*", string.Empty);
        word = word.Replace("+", string.Empty);
        word = word.Trim();
        return word;
    }
    
    public static List<int> FindMatches(string pattern, string dialogue, string wordForWordDialogue) {
        // Only occurrences with a space on both sides match, so a word at the very start or end of
        // the dialogue is not found.
        pattern = " " + pattern + " "; // to prevent replacing part of a word
        List<int> indexes = new List<int>();
        
        foreach (Match m in Regex.Matches(dialogue, pattern)) {
            Debug.Log("index: " + m.Index + " value: " + m.Value);
            indexes.Add(m.Index);
        }

        return indexes;
    }
}
