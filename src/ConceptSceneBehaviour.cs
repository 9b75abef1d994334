/*
 * Runs one line of NPC dialogue as a small vocabulary exercise. Start takes the first entry of the
 * shared dialogueString list, keeps only the lines for the current time of day and optionally pans
 * the camera and UI in; Init then parses the translated sentence and EnableCorrectGame picks one
 * of three outcomes: a typed concept answer with icon hints, a three-button word choice, or no
 * exercise at all. InputFieldSubmit, ChooseWord and Help all lead to LoseLife or Success. Success
 * stores the learnt word in the save data, re-types the sentence, and either offers the answer
 * options found after a '(' or shows the continue button. Continue records the full line, removes
 * it from dialogueString and hands control back to BaseSceneBehaviour, while PanOutUI restores the
 * camera pose that PanInUI saved.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class ConceptSceneBehaviour : MonoBehaviour
{
    /// <summary>
    /// Static, so the previous speaker's name carries over into the next instance. Start compares
    /// against it to decide whether to pan in, and EnableCorrectGame and Continue read it as the
    /// current speaker.
    /// </summary>
    public static string lastChar;
    /// <summary>
    /// InputFieldSubmit compares the typed text against this. When learning English it holds the
    /// word-for-word entry rather than the dictionary key.
    /// </summary>
    private string conceptWord; //The word that has to be guessed by the player
    /// <summary>
    /// Static flag read in Start. This class only ever sets it to true, when the speaker differs
    /// from lastChar.
    /// </summary>
    public static bool panInUI;
    /// <summary>
    /// Candidates taken from ConceptDictionary.selectableWords that appear in the line. It is
    /// filled only in the branch of Init that has no word-for-word text.
    /// </summary>
    private List<string> selectableWords = new List<string>();

    public Image npcSpriteRen;
    public static ConceptSceneBehaviour instance;
    public TextMeshProUGUI speechBubble;
    public TextMeshProUGUI playerSpeechBubble;
    public TextMeshProUGUI purpleWordTutorialText;
    public GameObject answerQuestionUIParent;
    public GameObject helpExplanation;
    /// <summary>
    /// Shared queue of dialogue lines, where entry 0 is the line this scene shows. Start strips its
    /// "speaker:" prefix, Init strips its "(...)" part, and Continue removes it.
    /// </summary>
    public static List<string> dialogueString = new List<string>();
    private float panInCamHeight = 2f;
    private float panInDistance = 1.7f;

    public GameObject conceptParent;
    public GameObject selectWordParent;
    public List<Image> conceptImages;
    public Button helpButton;

    public InputField inputField;
    public GameObject continueButton;
    /// <summary>
    /// Camera pose relative to the player, captured in PanInUI and restored in PanOutUI.
    /// </summary>
    private static Vector3 normalCameraPos;
    private static Vector3 normalCameraRot;
    public Text continueText;

    /// <summary>
    /// PanInUI uses the distance from the player to this point as the camera's sideways offset.
    /// </summary>
    public static Vector3 npcPosition;

    public GameObject livesParent;

    public GameObject uiParent;

    internal bool hasNativeScript;
    public Text selectWordExplanation;
    public GameObject swapScriptButton;
    public TextMeshProUGUI wordToLearnText;
    private string wordToLearn = string.Empty;
    /// <summary>
    /// Records whether ToggleNativeScript was visible before PanInUI, so that PanOutUI re-shows it
    /// only in that case.
    /// </summary>
    private static bool toggleNativeScriptWasActive;
    private string translatedSentence;
    private string wordForWordSentence;
    private string nativeScriptSentence;
    /// <summary>
    /// Index-aligned with translatedSentenceWords, so the same i picks a word and its translation.
    /// </summary>
    internal string[] wordForWordWords;
    internal string[] translatedSentenceWords;
    /// <summary>
    /// Expected to align by index with translatedSentenceWords. Init checks that it is at least as
    /// long before indexing into it.
    /// </summary>
    internal string[] translatedSentenceWordsNativeScript;
    internal bool isWordForWordSentence;
    private string wordToLearnNativeScript = string.Empty;
    /// <summary>
    /// Select-game candidates, keyed by the scanned word after synonym mapping and valued with the
    /// word at the same index in the other sentence. EnableSelectWordGame turns a '+' in a key into
    /// a space.
    /// </summary>
    private Dictionary<string, string> randomWordsToLearn = new Dictionary<string, string>();
    /// <summary>
    /// Answer options split from the text after '('. ToggleAnswerText and AnswerQuestion cycle
    /// through them.
    /// </summary>
    private List<string> answers = new List<string>();
    private string imageWord;
    /// <summary>
    /// The correct answer of the select game, compared against the clicked value in ChooseWord.
    /// </summary>
    private string wordToSelect;
    /// <summary>
    /// The line before its "(...)" part is trimmed off. Success reads the options from it,
    /// AnswerQuestion edits it and Continue saves it.
    /// </summary>
    private string completeDialogue;
    /// <summary>
    /// Set on a correct choice so that later clicks are ignored and Success runs only once.
    /// </summary>
    private bool choseCorrectly;
    /// <summary>
    /// Handle of the pending delayed submit, kept so that Help can cancel it.
    /// </summary>
    private LTDescr submittingInputField;
    private bool startedAtDayTime;

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        startedAtDayTime = DayNightCycleBehaviour.instance.timeOfDay == DayNightCycleBehaviour.TimeOfDay.daytime;
        continueText = continueButton.GetComponentInChildren<Text>();
        // Must run before entry 0 is read, because at night it moves lines around and removes
        // them.
        SetDayNightStrings();
        // Lives are reset to the maximum every time a line starts.
        SetStartingLives();

        // The line needs a ':'. Text before the first ':' is the speaker, and only the segment up
        // to a second ':' is kept. Example: "Guard: Hello" gives speaker "Guard" and line "
        // Hello".
        string[] speakerAndLine = dialogueString[0].Split(':');
        speakerAndLine[0] = speakerAndLine[0].Trim();
        if (!speakerAndLine[0].Equals(lastChar))
        {
            panInUI = true;
        }

        lastChar = speakerAndLine[0];
        dialogueString[0] = speakerAndLine[1];

        // Both branches call Init. PanInUI goes first so its pop delays are in place before the
        // panels appear.
        if (panInUI)
        {
            PanInUI();
            Init();
        }
        else
        {
            Init();
        }
        // Hidden during the exercise; PanOutUI brings it back if PanInUI recorded it as active.
        ToggleNativeScript.instance.gameObject.SetActive(false);
        // Help costs a life, so it stays disabled unless at least two lives remain, leaving one
        // after using it.
        if (PlayerManager.instance.lives < 2)
        {
            helpButton.interactable = false;
        }
    }

    /// <summary>
    /// Keeps the lines that fit the time of day. Example: ["A", "B NIGHT", "C"] becomes ["B NIGHT"]
    /// at night and ["A", "C"] by day.
    /// </summary>
    private void SetDayNightStrings()
    {
        List<string> nightLines = new List<string>();
        List<string> dayLines = new List<string>();
        foreach (string s in dialogueString)
        {
            if (s.Contains("NIGHT"))
            {
                nightLines.Add(s);
            }
            else
            {
                dayLines.Add(s);
            }
        }
        // Each night line is taken out and, at night, reinserted at index counter, so the night
        // lines end up at the front in their original order. By day they are simply dropped.
        int counter = 0;
        foreach (string s in nightLines)
        {
            dialogueString.Remove(s);
            if (DayNightCycleBehaviour.instance.timeOfDay == DayNightCycleBehaviour.TimeOfDay.nighttime)
            {
                dialogueString.Insert(counter, s);
            }
            counter++;
        }
        // Day lines are removed only at night, and only if the list had at least one night line.
        // Otherwise a night visit keeps the normal lines.
        if (nightLines.Count > 0 && DayNightCycleBehaviour.instance.timeOfDay == DayNightCycleBehaviour.TimeOfDay.nighttime)
        {
            foreach (string s in dayLines)
            {
                dialogueString.Remove(s);
            }
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // Enter advances while the continue button is shown. This is checked before the submit so
        // one press does not do both.
        if (Input.GetKeyDown(KeyCode.Return) && continueButton.activeInHierarchy)
        {
            Continue();
            return;
        }
        // Nothing else happens while the answer field is hidden.
        if (inputField.gameObject != null)
        {
            if (!inputField.gameObject.activeInHierarchy)
            {

                return;
            }
        }

        // Keeps keyboard focus in the answer field. The caret move is deferred to the MoveTextEnd
        // coroutine.
        if (!inputField.isFocused)
        {
            inputField.Select();
            StartCoroutine(MoveTextEnd());
        }
        if (Input.GetKeyDown(KeyCode.Return))
        {
            InputFieldSubmit();
        }
    }

    /// <summary>
    /// Waits until the end of the frame so that the caret move comes after the Select call made in
    /// Update.
    /// </summary>
    private IEnumerator MoveTextEnd()
    {
        yield return new WaitForEndOfFrame();
        inputField.MoveTextEnd(true);
    }

    /// <summary>
    /// Moves the camera beside the player to face the NPC, and slides the UI up from below once the
    /// camera has settled.
    /// </summary>
    private void PanInUI()
    {
        toggleNativeScriptWasActive = ToggleNativeScript.instance.gameObject.activeSelf;

        // Pop-in delays start after the 1 s camera move and are staggered by 0.25 s.
        speechBubble.transform.parent.GetComponent<PopVisible>().startDelay = 1.25f;
        inputField.transform.parent.GetComponent<PopVisible>().startDelay = 1.5f;
        conceptImages[0].GetComponent<PopVisible>().startDelay = 2f;
        conceptImages[1].GetComponent<PopVisible>().startDelay = 2.25f;
        helpButton.GetComponent<PopVisible>().startDelay = 2.5f;

        // Select-word buttons keep their own delays, shifted by the same 1.25 s.
        foreach (Transform child in selectWordParent.transform.Find("ButtonParent"))
        {
            child.GetComponent<PopVisible>().startDelay += 1.25f;
        }

        // Disabling CameraBehaviour stops its Update calls while the tweens drive the camera.
        // Parenting the camera to the player makes the saved pose and the targets relative to the
        // player.
        CameraBehaviour.instance.bubbleCam.gameObject.SetActive(false);
        CameraBehaviour.instance.enabled = false;
        CameraBehaviour.instance.transform.parent = PlayerMovement.instance.transform;
        normalCameraPos = CameraBehaviour.instance.transform.localPosition;
        normalCameraRot = CameraBehaviour.instance.transform.localRotation.eulerAngles;
        panInDistance = Vector3.Distance(PlayerMovement.instance.transform.position, npcPosition);
        // Example: with currentStopDistance 0.5 above stopDistance, the target z is 0.6 + 0.5 =
        // 1.1.
        Vector3 newCamPos = new Vector3(panInDistance, panInCamHeight, 0.6f + PlayerMovement.instance.currentStopDistance - PlayerMovement.instance.stopDistance);
        LeanTween.moveLocal(CameraBehaviour.instance.gameObject, newCamPos, 1f).setEase(LeanTweenType.easeOutExpo);

        // The pitch drops by 13 degrees per unit of extra stop distance. Example: an extra 0.5
        // gives 34 - 6.5 = 27.5 degrees.
        Vector3 newCamRot = new Vector3(34f - (PlayerMovement.instance.currentStopDistance - PlayerMovement.instance.stopDistance) * 13f, -77, 0);
        LeanTween.rotateLocal(CameraBehaviour.instance.gameObject, newCamRot, 1f).setEase(LeanTweenType.easeOutExpo);

        // The UI starts 10 units lower and rises back to its start only after the 1 s camera move.
        float startingYPos = uiParent.transform.position.y;
        uiParent.transform.position = new Vector3(uiParent.transform.position.x, uiParent.transform.position.y - 10, uiParent.transform.position.z);
        LeanTween.delayedCall(1f, () =>
        {
            LeanTween.moveLocalY(uiParent.gameObject, startingYPos, 1f).setEase(LeanTweenType.easeOutExpo);
        });
    }

    /// <summary>
    /// Reverses PanInUI: the UI slides down, CameraBehaviour is re-enabled, and the camera tweens
    /// back to its saved local pose.
    /// </summary>
    public void PanOutUI()
    {
        Debug.Log("toggle" + toggleNativeScriptWasActive);
        if (toggleNativeScriptWasActive)
        {
            ToggleNativeScript.instance.gameObject.SetActive(true);
        }

        CameraBehaviour.instance.enabled = true;
        CameraBehaviour.instance.bubbleCam.gameObject.SetActive(true);

        // Moves 350 below the current local y, not back to a stored position.
        LeanTween.moveLocalY(uiParent.gameObject, uiParent.transform.localPosition.y - 350, 1f).setEase(LeanTweenType.easeOutExpo);
        LeanTween.moveLocal(CameraBehaviour.instance.gameObject, normalCameraPos, 1f).setEase(LeanTweenType.easeOutExpo);
        // The camera is unparented only when the rotation finishes, so the return tweens stay
        // relative to the player.
        LeanTween.rotateLocal(CameraBehaviour.instance.gameObject, normalCameraRot, 1f).setEase(LeanTweenType.easeOutExpo).setOnComplete(() =>
        {
            CameraBehaviour.instance.transform.parent = null;
        });
    }

    //Sets the GUI elements with all the text for the current word
    private void Init()
    {
        #region init var

        bool foundConceptWord = false;

        #endregion

        // The text before '(' is translated. The result may hold '/'-separated parts in this
        // order: translation, word-for-word, native script. Example: "X / Y / Z" has three parts,
        // so both flags are true.
        translatedSentence = LocalizationManager.instance.Translate(dialogueString[0].Split('(')[0].Trim());
        isWordForWordSentence = translatedSentence.Split('/').Length > 1;
        hasNativeScript = translatedSentence.Split('/').Length > 2;

        if (hasNativeScript)
        {
            nativeScriptSentence = translatedSentence.Split('/')[2].TrimStart(' ');
            swapScriptButton.SetActive(true);
            // Cached here for EnableCorrectGame and SwapScripts. It stays unset when the line has
            // no native script.
            swapScriptTxt = swapScriptButton.GetComponentInChildren<TextMeshProUGUI>();
        }

        // Learning English always uses word-for-word mode, with roles swapped. The translation
        // becomes the word-for-word text, and the original line becomes translatedSentence.
        if(PlayerManager.instance.saveGameInfo.learningEnglish)
        {
            isWordForWordSentence = true;
        }

        if (isWordForWordSentence)
        {
            if (PlayerManager.instance.saveGameInfo.learningEnglish)
            {
                wordForWordSentence = LocalizationManager.instance.Translate(dialogueString[0].Split('(')[0].Trim());
                translatedSentence = dialogueString[0].Split('(')[0].Trim();
            }
            else
            {
                wordForWordSentence = translatedSentence.Split('/')[1].TrimStart(' ');
                translatedSentence = translatedSentence.Split('/')[0];
            }

            // The two sentences are split with different separator sets. The loop below assumes
            // index i refers to the same word in both.
            wordForWordWords = wordForWordSentence.Trim().Split(DialogueManager.sepperatorsWordForWord);
            translatedSentenceWords = translatedSentence.Trim().Split(DialogueManager.sepperators);
            if (hasNativeScript)
            {
                translatedSentenceWordsNativeScript = nativeScriptSentence.Trim().Split(DialogueManager.sepperators);
            }

            // The scanned list holds the words the dictionaries are keyed by: the original line
            // when learning English, otherwise the word-for-word words.
            List<string> words = new List<string>();
            if (PlayerManager.instance.saveGameInfo.learningEnglish)
            {
                words.AddRange(translatedSentenceWords);
            }
            else
            {
                words.AddRange(wordForWordWords);
            }

            for (int i = 0; i < words.Count; i++)
            {
                string word = words[i];
                word = DialogueManager.RemovePunctuation(word);

                // A synonym is mapped back to its key before the dictionary lookup. FirstOrDefault
                // takes the first pair with that value.
                if (ConceptDictionary.synonyms.ContainsValue(word))
                {
                    word = ConceptDictionary.synonyms.FirstOrDefault(x => x.Value == word).Key;
                }

                // The first concept word ends the scan. The translated word at the same index
                // becomes wordToLearn.
                if (ConceptDictionary.conceptDictionary.ContainsKey(word))
                {
                    if (PlayerManager.instance.saveGameInfo.learningEnglish)
                    {
                        conceptWord = wordForWordWords[i];
                    }
                    else
                    {
                        conceptWord = word;
                    }
                    imageWord = word;
                    wordToLearn = translatedSentenceWords[i];
                    wordToLearn = DialogueManager.RemovePunctuation(wordToLearn);
                    if (hasNativeScript)
                    {
                        if (translatedSentenceWordsNativeScript.Length >= translatedSentenceWords.Length)
                        {
                            wordToLearnNativeScript = translatedSentenceWordsNativeScript[i];
                            wordToLearnNativeScript = DialogueManager.RemovePunctuation(wordToLearnNativeScript);
                        }
                        else
                        {
                            Debug.LogError("less native script words then latin words!" + translatedSentenceWordsNativeScript.Length + " / " + translatedSentenceWords.Length);
                        }
                    }
                    foundConceptWord = true;
                    break;
                }
                else
                {
                    // Stops when the translated sentence has fewer words than the scanned list, so
                    // index i never exceeds it.
                    if (translatedSentenceWords.Length <= i)
                    {
                        Debug.Log("error in word for word. " + translatedSentenceWords.Length + " " + wordForWordWords.Length);
                        break;
                    }
                    else if (word.Equals(DialogueManager.RemovePunctuation(translatedSentenceWords[i])) && !PlayerManager.instance.saveGameInfo.learningEnglish)
                    {
                        Debug.Log("translated and english word are the same, skipping this word: " + word);
                        continue;
                    }
                    if (!word.Equals("NT"))
                    {
                        // A word becomes a candidate only if it is not learnt yet, not already a
                        // candidate, not in ConceptDictionary.names, and its translation is not
                        // known in either casing.
                        if (!PlayerManager.instance.saveGameInfo.vocabOriginal.Contains(word) && !randomWordsToLearn.ContainsKey(word) && !ConceptDictionary.names.Contains(word) && !KnowWordInLowerOrUpperCase(translatedSentenceWords[i]))
                        {
                            if (PlayerManager.instance.saveGameInfo.learningEnglish)
                            {
                                randomWordsToLearn.Add(DialogueManager.RemovePunctuation(word), DialogueManager.RemovePunctuation(wordForWordWords[i]));
                            }
                            else
                            {
                                randomWordsToLearn.Add(DialogueManager.RemovePunctuation(word), DialogueManager.RemovePunctuation(translatedSentenceWords[i]));
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Without word-for-word text, the original line is scanned word by word. Already
            // learnt words are skipped before the concept lookup.
            string[] splitWords = dialogueString[0].Split(' ');
            foreach (string s in splitWords)
            {
                string replacedWord = s;
                replacedWord = DialogueManager.RemovePunctuation(replacedWord);
                replacedWord = replacedWord.Trim();
                if (PlayerManager.instance.saveGameInfo.vocabOriginal.Contains(replacedWord))
                {
                    continue;
                }

                if (ConceptDictionary.conceptDictionary.ContainsKey(replacedWord))
                {
                    imageWord = replacedWord;
                    conceptWord = replacedWord;
                    wordToLearn = LocalizationManager.instance.Translate(conceptWord);
                    foundConceptWord = true;
                    break;
                }
                else
                {
                    // Empty tokens come from consecutive spaces.
                    if (string.IsNullOrEmpty(s))
                    {
                        continue;
                    }
                    // A word is offered only if its translation appears in the translated
                    // sentence. The check strips ". , ! ?" and tries three case pairings.
                    string[] translatedSentenceWords = translatedSentence.Split(DialogueManager.sepperators);
                    bool containsGameWord = false;
                    foreach (string c in translatedSentenceWords)
                    {
                        string replacedC = c;
                        replacedC = replacedC.Replace(".", string.Empty);
                        replacedC = replacedC.Replace(",", string.Empty);
                        replacedC = replacedC.Replace("!", string.Empty);
                        replacedC = replacedC.Replace("?", string.Empty);
                        replacedC = replacedC.Trim();
                        if (replacedC.Equals(LocalizationManager.instance.Translate(replacedWord, false)) || replacedC.Equals(LocalizationManager.instance.Translate(replacedWord.ToLower(), false)) || replacedC.ToLower().Equals(LocalizationManager.instance.Translate(replacedWord, false)))
                        {
                            containsGameWord = true;
                        }
                    }
                    if (containsGameWord == false)
                    {
                        continue;
                    }
                    // Adds the word as written and then its lowercase form, each only if
                    // selectable, so "Dog" and "dog" can both be added.
                    if (ConceptDictionary.selectableWords.Contains(replacedWord))
                    {
                        selectableWords.Add(replacedWord);
                    }

                    replacedWord = replacedWord.ToLower();
                    if (ConceptDictionary.selectableWords.Contains(replacedWord) && !selectableWords.Contains(replacedWord))
                    {
                        selectableWords.Add(replacedWord);
                    }
                }
            }
        }
        // completeDialogue keeps the "(...)" part for Success and Continue, while the shown entry
        // loses it.
        completeDialogue = dialogueString[0];
        dialogueString[0] = dialogueString[0].Split('(')[0].Trim();
        EnableCorrectGame(foundConceptWord, wordToLearn);
    }

    /// <summary>
    /// An empty word after punctuation removal counts as known, so it is never offered. Example:
    /// "haus," checks "haus" and "Haus".
    /// </summary>
    private bool KnowWordInLowerOrUpperCase(string word)
    {
        string bareWord = DialogueManager.RemovePunctuation(word);
        if (bareWord.Length == 0)
        {
            return true;
        }
        return PlayerManager.instance.saveGameInfo.vocabTranslated.Contains(bareWord.ToLower()) || PlayerManager.instance.saveGameInfo.vocabTranslated.Contains(bareWord.Substring(0, 1).ToUpper() + bareWord.Substring(1, bareWord.Length - 1));
    }

    /// <summary>
    /// Precedence: a daytime "Color" speaker, then a concept word, then select-game candidates.
    /// Otherwise the line just finishes with no exercise.
    /// </summary>
    private void EnableCorrectGame(bool foundConceptWord, string wordToLearn)
    {
        if (swapScriptButton.activeInHierarchy)
        {
            swapScriptTxt.text = DialogueManager.instance.currentABC;
            LocalizationManager.instance.SetFont(swapScriptTxt);
        }

        // Restores the saved script choice. Since usingNativeScript is still false here,
        // SwapScripts switches to native script.
        if (hasNativeScript && PlayerManager.instance.saveGameInfo.showNativeScript)
        {
            SwapScripts();
        }

        // By day, speakers whose name starts with "Color" get no exercise.
        if (lastChar.StartsWith("Color") && DayNightCycleBehaviour.instance.timeOfDay == DayNightCycleBehaviour.TimeOfDay.daytime)
        {
            continueText.text = "Continue";
            Success(string.Empty);
        }
        else if (foundConceptWord)
        {
            EnableConceptGame(wordToLearn);
        }
        else if (selectableWords.Count > 0 || randomWordsToLearn.Count > 0)
        {
            EnableSelectWordGame();
        }
        else
        {
            // Success with an empty string records no vocabulary and plays the click sound.
            continueText.text = "Continue";
            Success(string.Empty);
        }
    }

    private void EnableConceptGame(string wordToLearn)
    {
        conceptParent.SetActive(true);
        // The dictionary value is a comma list of sprite names under Resources/icons, filled into
        // conceptImages in order. The list must not have more entries than there are images.
        string[] iconNames = ConceptDictionary.conceptDictionary[imageWord].Split(',');

        for (int i = 0; i < iconNames.Length; i++)
        {
            Sprite newSprite = Resources.Load<Sprite>("icons/" + iconNames[i]);
            conceptImages[i].sprite = newSprite;
        }

        // The third image is the hint, revealed by Help or by a correct answer.
        conceptImages[2].gameObject.SetActive(false);
        if (usingNativeScript)
        {
            StartCoroutine(DialogueManager.instance.TypeText(nativeScriptSentence, wordForWordSentence, speechBubble, wordToLearnNativeScript));
        }
        else
        {
            StartCoroutine(DialogueManager.instance.TypeText(translatedSentence, wordForWordSentence, speechBubble, wordToLearn));
        }
        inputField.text = string.Empty;
        if (usingNativeScript)
        {
            if (!string.IsNullOrEmpty(wordToLearnNativeScript))
            {
                wordToLearnText.text = "Type the English word for " + wordToLearnNativeScript;
            }
            else
            {
                wordToLearnText.text = string.Empty;
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(wordToLearn))
            {
                // The learning-English prompt is a translated template in which X is replaced by
                // the quoted word.
                if(PlayerManager.instance.saveGameInfo.learningEnglish)
                {
                    string prompt = LocalizationManager.instance.Translate("Type the YourLanguage word for X");
                    prompt = prompt.Replace("X", "\"" + wordToLearn + "\"");
                    wordToLearnText.text = prompt;
                }
                else
                {
                    wordToLearnText.text = "Type the English word for " + wordToLearn;
                }
            }
            else
            {
                wordToLearnText.text = string.Empty;
            }
        }
        inputField.Select();
    }

    public void DismissPopup()
    {
        GameObject stt = speechBubble.transform.GetChild(0).gameObject;   
    }

    private void EnableSelectWordGame()
    {
        // Random candidates from Init take priority over selectableWords.
        if (randomWordsToLearn.Count > 0)
        {
            //Pick a random word
            List<string> randomWordKeys = new List<string>();
            randomWordKeys.AddRange(randomWordsToLearn.Keys);
            int randomKey = UnityEngine.Random.Range(0, randomWordKeys.Count);
            wordToSelect = randomWordKeys[randomKey];
            if (!randomWordsToLearn.ContainsKey(wordToSelect))
            {
                Debug.Log("this shouldnt happen!");
                continueText.text = "Continue";
                Success(string.Empty);
                return;
            }
            wordToLearn = randomWordsToLearn[wordToSelect];

            // '+' becomes a space only after the dictionary lookup, because the keys keep their
            // '+'.
            for (int i = 0; i < randomWordKeys.Count; i++)
            {
                randomWordKeys[i] = randomWordKeys[i].Replace("+", " ");
            }
            wordToSelect = wordToSelect.Replace("+", " ");
            if (hasNativeScript)
            {
                // Finds wordToLearn in the translated sentence, then takes the native-script word
                // at the same index.
                int position = Array.FindIndex(translatedSentenceWords, w => DialogueManager.RemovePunctuation(w) == wordToLearn);
                if (translatedSentenceWordsNativeScript.Length > position)
                {
                    wordToLearnNativeScript = translatedSentenceWordsNativeScript[position];
                }
                else
                {
                    foreach (string s in translatedSentenceWordsNativeScript)
                    {
                        Debug.Log(s);
                    }
                    Debug.LogError("less native script words then latin words!" + translatedSentenceWordsNativeScript.Length + " / " + position);
                }
            }
        }
        else
        {
            // Works on a copy so that learnt words can be removed from selectableWords while
            // iterating.
            List<string> remove = new List<string>();
            remove.AddRange(selectableWords);
            foreach(string s in remove)
            {
                if(PlayerManager.instance.saveGameInfo.vocabOriginal.Contains(s))
                {
                    selectableWords.Remove(s);
                }
            }

            if (selectableWords.Count == 0)
            {
                continueText.text = "Continue";
                Success(string.Empty);
                return;
            }
            wordToSelect = selectableWords[UnityEngine.Random.Range(0, selectableWords.Count)];
            wordToLearn = LocalizationManager.instance.Translate(wordToSelect);
            if (string.IsNullOrEmpty(wordToSelect))
            {
                Success(string.Empty);
                return;
            }
        }

        selectWordParent.SetActive(true);
        List<string> selectableWordsCopy = new List<string>();
        List<string> randomWordsPicked = new List<string>();
        // Distractors come from every selectable word except the answer. Two are drawn without
        // repeats, so the pool needs at least two entries.
        foreach (string s in ConceptDictionary.selectableWords)
        {
            if(s.Equals(wordToSelect))
            {
                continue;
            }
            selectableWordsCopy.Add(s);
        }
        for (int i = 0; i < 2; i++)
        {
            string randomWord = selectableWordsCopy[UnityEngine.Random.Range(0, selectableWordsCopy.Count)];
            randomWordsPicked.Add(randomWord);
            selectableWordsCopy.Remove(randomWord);
        }
        //Add the correct answer at a random position
        randomWordsPicked.Insert(UnityEngine.Random.Range(0, randomWordsPicked.Count + 1), wordToSelect);

        if (usingNativeScript)
        {
            selectWordExplanation.text = "What do you think \"" + wordToLearnNativeScript + "\" means?";
        }
        else
        {
            if (PlayerManager.instance.saveGameInfo.learningEnglish)
            {
                string explanation = LocalizationManager.instance.Translate("What do you think X means?");
                explanation = explanation.Replace("X", "\"" + wordToLearn + "\"");
                selectWordExplanation.text = explanation;
            }
            else
            {
                selectWordExplanation.text = "What do you think \"" + wordToLearn + "\" means?";
            }
        }


        int buttonIndex = 0;
        // Buttons are filled in child order, one entry each, so ButtonParent can hold at most
        // three children. Labels are lowercased, but the listener gets the original string that
        // ChooseWord compares.
        foreach (Transform child in selectWordParent.transform.Find("ButtonParent"))
        {
            child.GetComponentInChildren<Text>().text = randomWordsPicked[buttonIndex].ToLower();
            ChooseWordListener(child.GetComponent<Button>(), randomWordsPicked[buttonIndex]);
            buttonIndex++;
        }
        if (usingNativeScript)
        {
            StartCoroutine(DialogueManager.instance.TypeText(nativeScriptSentence, wordForWordSentence, speechBubble, wordToLearnNativeScript));
        }
        else
        {
            StartCoroutine(DialogueManager.instance.TypeText(translatedSentence, wordForWordSentence, speechBubble, wordToLearn));
        }
    }

    /// <summary>
    /// Each listener captures its own value, so every button reports its own word.
    /// </summary>
    private void ChooseWordListener(Button b, string value)
    {
        b.onClick.AddListener(() =>
        {
            ChooseWord(value);
        });
    }

    /// <summary>
    /// Clicks are ignored after a correct choice or once no lives are left.
    /// </summary>
    public void ChooseWord(string word)
    {
        if (choseCorrectly || PlayerManager.instance.lives < 1)
        {
            return;
        }
        if (word.Equals(wordToSelect))
        {
            choseCorrectly = true;
            Success(word);
        }
        else
        {
            LoseLife();
        }
    }

    /// <summary>
    /// Example: maxLives 5 with 3 icons clones the first icon twice, at x 60 and 80. With 5 icons
    /// and maxLives 3, the last two are deactivated.
    /// </summary>
    private void SetStartingLives()
    {
        PlayerManager.instance.lives = PlayerManager.instance.maxLives;
        int childCount = livesParent.transform.childCount;
        if (childCount == PlayerManager.instance.lives)
        {
            return;
        }
        int difference = PlayerManager.instance.lives - childCount;
        if (childCount < PlayerManager.instance.lives)
        {
            for (int i = 0; i < difference; i++)
            {
                GameObject go = livesParent.transform.GetChild(0).gameObject;
                GameObject go1 = Instantiate(go, go.transform.position, Quaternion.identity, livesParent.transform);
                RectTransform rt = go1.GetComponent<RectTransform>();
                rt.anchoredPosition = new Vector3(60 + 20 * i, 0);
            }
        }
        else
        {
            difference *= -1;
            for (int i = 0; i < difference; i++)
            {
                // The index of the last active icon is the last index minus the inactive count,
                // which assumes inactive icons sit at the end.
                childCount = livesParent.transform.childCount - 1;
                foreach (Transform j in livesParent.transform)
                {
                    if (!j.gameObject.activeSelf)
                    {
                        childCount--;
                    }
                }
                Transform child = livesParent.transform.GetChild(childCount);
                child.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Cancels a queued submit so it cannot run after help, then charges a life, hides the button
    /// and shows the hint image.
    /// </summary>
    public void Help()
    {
        if (submittingInputField != null)
        {
            LeanTween.cancel(submittingInputField.id);
            submittingInputField = null;
        }
        LoseLife();
        helpButton.GetComponent<PopVisible>().popHide();
        conceptImages[2].gameObject.SetActive(true);
        helpExplanation.SetActive(false);
    }

    private void LoseLife()
    {
        PlayerManager.instance.lives--;
        AudioManagerBehaviour.instance.PlayUiSound("failure");
        if (PlayerManager.instance.lives < 2)
        {
            helpButton.interactable = false;
        }
        // Example: with 5 icons and one already hidden, this picks index 3, the last visible icon.
        int childCount = livesParent.transform.childCount - 1;
        foreach (Transform t in livesParent.transform)
        {
            if (!t.gameObject.activeSelf)
            {
                childCount--;
            }
        }
        Transform child = livesParent.transform.GetChild(childCount);
        // The icon falls and flips over 0.5 s, then is deactivated.
        LeanTween.moveY(child.gameObject, -10f, 0.5f);
        LeanTween.rotateZ(child.gameObject, 180f, 0.5f);
        LeanTween.delayedCall(0.5f, () =>
        {
            child.gameObject.SetActive(false);
        });
        // Running out of lives ends the exercise through Success without recording a word.
        if (PlayerManager.instance.lives <= 0)
        {
            continueText.text = "Continue";
            wordToLearnText.text = "No guesses remaining";
            if(PlayerManager.instance.saveGameInfo.learningEnglish)
            {
                LocalizationManager.instance.UpdateText(wordToLearnText);
            }
            Success(string.Empty);
        }
    }

    /// <summary>
    /// Shows the tutorial panel until the save data says the player has moused over a purple word.
    /// </summary>
    public void PurpleWordTutorial()
    {
        if (PlayerManager.instance.saveGameInfo.hasMousedOverPurpleWord)
        {
            return;
        }
        purpleWordTutorialText.transform.parent.gameObject.SetActive(true);
    }

    /// <summary>
    /// The check runs 0.1 s later. Its handle is stored so that Help can cancel it.
    /// </summary>
    public void InputFieldSubmit()
    {
        submittingInputField = LeanTween.delayedCall(0.1f, () =>
         {
             // Ignored once Success has locked the field.
             if (!inputField.interactable)
             {
                 return;
             }
             // Unless learning English, the field's own text is lowercased so that it can match
             // lowercase concept words.
             if (!PlayerManager.instance.saveGameInfo.learningEnglish)
             {
                 inputField.text = inputField.text.ToLower();
             }
             bool isCorrect = inputField.text.Equals(conceptWord);
             if (!isCorrect)
             {
                 // A typed synonym counts as correct if its key matches conceptWord, ignoring
                 // case.
                 if (ConceptDictionary.synonyms.ContainsValue(inputField.text))
                 {
                     string key = ConceptDictionary.synonyms.FirstOrDefault(x => x.Value == inputField.text).Key;
                     isCorrect = key.ToLower().Equals(conceptWord.ToLower());
                 }
             }
             if (isCorrect)
             {
                 helpButton.gameObject.SetActive(false);
                 conceptImages[2].gameObject.SetActive(true);
                 Success(inputField.text);
             }
             else
             {
                 // Example: "big dog" against the one-word answer "dog" shows the one-word hint
                 // instead of "Try again".
                 string[] inputSplit = inputField.text.Split(' ');
                 string[] correct = conceptWord.Split(' ');
                 if (inputSplit.Length > 1 && correct.Length <= 1)
                 {
                     wordToLearnText.text = "The answer is only one word";
                 }
                 else
                 {
                     wordToLearnText.text = "Try again";
                 }
                 if(PlayerManager.instance.saveGameInfo.learningEnglish)
                 {
                     LocalizationManager.instance.UpdateText(wordToLearnText);
                 }
                 // Every wrong attempt costs a life.
                 LoseLife();
             }
         });
    }

    public void Continue()
    {
        // While a question is pending, Continue reopens the answer options and hides itself
        // instead of advancing.
        if (containsQuestion)
        {
            EnableQuestion(completeDialogueParts);
            continueButton.SetActive(false);
            return;
        }

        if (dialogueString.Count > 0)
        {
            //we need to complete the dialogue here since answers have removed them, even though we can use them later in the chat
            PlayerManager.instance.saveGameInfo.usedSentences.Add(lastChar + ":" + completeDialogue);
            dialogueString.RemoveAt(0);
        }

        // Hands control back to BaseSceneBehaviour once the line is recorded and removed.
        BaseSceneBehaviour.instance.Continue();
    }

    /// <summary>
    /// Set by Success when completeDialogue contains '(', and cleared by AnswerQuestion.
    /// </summary>
    private bool containsQuestion;
    /// <summary>
    /// Ends the current exercise. With a non-empty word it saves the word to the vocabulary lists.
    /// It then re-types the sentence and shows either the answer options or the continue button.
    /// </summary>
    public void Success(string wordLearnt)
    {
        if(PlayerManager.instance.saveGameInfo.learningEnglish)
        {
            LocalizationManager.instance.UpdateText(continueText);
        }

        AnalyticsManager.instance.LevelFunnel();

        if (!string.IsNullOrEmpty(wordLearnt))
        {
            // Stored with spaces in place of '+'.
            wordLearnt = wordLearnt.Replace('+', ' ');
            PlayerManager.instance.saveGameInfo.vocabOriginal.Add(wordLearnt);
            GateProgressBehaviour.instance.UpdateWordCount();

            // wordToLearn must still hold the translation at this point; it is cleared just below.
            PlayerManager.instance.saveGameInfo.vocabTranslated.Add(wordToLearn);
            if (!string.IsNullOrEmpty(wordToLearnNativeScript))
            {
                // Stored as "translated,native" pairs.
                PlayerManager.instance.saveGameInfo.nativeScriptDic.Add(wordToLearn + "," + wordToLearnNativeScript);
            }
            AudioManagerBehaviour.instance.PlayUiSound("success");
        }
        else
        {
            AudioManagerBehaviour.instance.PlayUiSound("click");
        }
        wordToLearn = string.Empty;
        wordToLearnNativeScript = string.Empty;
        if (usingNativeScript)
        {
            // Re-types the sentence with no word passed, since wordToLearn was just cleared.
            StartCoroutine(DialogueManager.instance.TypeText(nativeScriptSentence, wordForWordSentence, speechBubble, null, true));
        }
        else
        {
            StartCoroutine(DialogueManager.instance.TypeText(translatedSentence, wordForWordSentence, speechBubble, null, true));
        }

        // Locks the answer field. InputFieldSubmit checks this before evaluating.
        inputField.interactable = false;
        // The text after the first '(' holds the answer options.
        string[] complete = completeDialogue.Split('(');
        containsQuestion = complete.Length > 1;

        completeDialogueParts = complete;
        if (containsQuestion)
        {
            EnableQuestion(complete);
        }
        else
        {
            continueButton.SetActive(true);
        }
    }

    private string[] completeDialogueParts;

    /// <summary>
    /// Hides the exercise panels and shows the current option. The last two characters of the part
    /// after '(' are dropped before splitting on '/'. Example: "Yes/No)." yields "Yes" and "No".
    /// </summary>
    private void EnableQuestion(string[] complete)
    {
        answerQuestionUIParent.SetActive(true);
        selectWordParent.SetActive(false);
        conceptParent.SetActive(false);

        string[] questions = complete[1].Substring(0, complete[1].Length - 2).Split('/');
        answers.AddRange(questions);
        playerSpeechBubble.text = answers[answerIndex];
    }

    /// <summary>
    /// Cycles with wrap-around. Example: with two answers, index 1 goes back to 0.
    /// </summary>
    public void ToggleAnswerText()
    {
        answerIndex++;

        if (answerIndex >= answers.Count)
        {
            answerIndex = 0;
        }
        playerSpeechBubble.text = answers[answerIndex];
    }
    private int answerIndex = 0;

    /// <summary>
    /// Advances answerIndex with wrap-around, strips that entry and every '/' from completeDialogue
    /// (which Continue saves), then shows the continue button.
    /// </summary>
    public void AnswerQuestion()
    {
        containsQuestion = false;
        answerIndex++;
        if (answerIndex >= answers.Count)
        {
            answerIndex = 0;
        }

        string playerString = answers[answerIndex];
        completeDialogue = completeDialogue.Replace(playerString, string.Empty);
        completeDialogue = completeDialogue.Replace("/", string.Empty);

        continueButton.SetActive(true);
    }

    /// <summary>
    /// True while the speech bubble shows native script. It starts false and only SwapScripts flips
    /// it.
    /// </summary>
    internal bool usingNativeScript;
    TextMeshProUGUI swapScriptTxt;

    public void SwapScripts()
    {
        string currentLanguage = LocalizationManager.instance.GetLanguage();
        // The saved preference is set to the mode being switched to, before the flag flips.
        PlayerManager.instance.saveGameInfo.showNativeScript = !usingNativeScript;
        if (usingNativeScript)
        {
            speechBubble.font = DialogueManager.instance.latinFont;
            usingNativeScript = !usingNativeScript;
            if (!string.IsNullOrEmpty(wordToLearn))
            {
                StartCoroutine(DialogueManager.instance.TypeText(translatedSentence, wordForWordSentence, speechBubble, wordToLearn, true));
            }
            else
            {
                StartCoroutine(DialogueManager.instance.TypeText(translatedSentence, wordForWordSentence, speechBubble, null, true));
            }

            wordToLearnText.font = DialogueManager.instance.latinFont;

            if (PlayerManager.instance.saveGameInfo.learningEnglish)
            {
                string prompt = LocalizationManager.instance.Translate("Type the YourLanguage word for X");
                prompt = prompt.Replace("X", "\"" + wordToLearn + "\"");
                wordToLearnText.text = prompt;
            }
            else
            {
                wordToLearnText.text = "Type the English word for " + wordToLearn;
            }
            LocalizationManager.instance.SetFont(swapScriptTxt);
            // The button names the native alphabet for these four languages. For any other
            // language its text is left unchanged.
            if (currentLanguage == "russian")
            {
                swapScriptTxt.text = DialogueManager.instance.cyrillicABC;
            }
            else if (currentLanguage == "chinese")
            {
                swapScriptTxt.text = DialogueManager.instance.chineseABC;
            }
            else if (currentLanguage == "greek")
            {
                swapScriptTxt.text = DialogueManager.instance.greekABC;
            }
            else if (currentLanguage == "japanese")
            {
                swapScriptTxt.text = DialogueManager.instance.japaneseABC;
            }

            if(PlayerManager.instance.saveGameInfo.learningEnglish)
            {
                string explanation = LocalizationManager.instance.Translate("What do you think X means?");
                explanation = explanation.Replace("X", "\"" + wordToLearn + "\"");
                selectWordExplanation.text = explanation;
            }
            else
            {
                selectWordExplanation.text = "What do you think \"" + wordToLearn + "\" means?";
            }
        }
        else
        {
            // Fonts come from LocalizationManager so that the native script renders.
            LocalizationManager.instance.SetFont(speechBubble);
            LocalizationManager.instance.SetFont(wordToLearnText);
            if (!string.IsNullOrEmpty(wordToLearnNativeScript))
            {
                StartCoroutine(DialogueManager.instance.TypeText(nativeScriptSentence, wordForWordSentence, speechBubble, wordToLearnNativeScript, true));
            }
            else
            {
                StartCoroutine(DialogueManager.instance.TypeText(nativeScriptSentence, wordForWordSentence, speechBubble, null, true));
            }
            Debug.Log(wordToLearnNativeScript);
            wordToLearnText.text = "Type the English word for " + wordToLearnNativeScript;
            // The button reads "ABC" in the Latin font, offering a switch back.
            swapScriptTxt.font = DialogueManager.instance.latinFont;
            swapScriptTxt.text = "ABC";
            selectWordExplanation.text = "What do you think \"" + wordToLearnNativeScript + "\" means?";
            usingNativeScript = !usingNativeScript;
        }
    }
}
