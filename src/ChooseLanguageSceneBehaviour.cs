/*
 * Runs the language selection screen: a row of native-language buttons, then columns of
 * target-language buttons built from the locale resources, with hover details on word counts and
 * speech support. Picking a native language other than English rebuilds the choice as a single
 * English button. SelectLanguage applies the choice to the shared save, localization path, speech
 * code and dialogue list. It then prunes dialogue lines without translations, sets fonts and
 * alphabets for some scripts, and starts the city scene and dependent systems in order. A save
 * that already names a language skips the menu and calls SelectLanguage straight away.
 */
using System.Collections.Generic;
using System.Linq;
using Mgl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChooseLanguageSceneBehaviour : MonoBehaviour {
    public GameObject languageButtonPrefab,
        languageButtonParent, canvas;
    public static ChooseLanguageSceneBehaviour instance;
    public Text languageDetails;
    public GameObject toEnglishparent;
    public Text wantToLearnText;
    /// <summary>
    /// Buttons per column before a new column parent is made.
    /// </summary>
    int maxLanguagesPerColumn = 7;
    /// <summary>
    /// Pop component on the details panel. It is assigned only when the menu is shown, so the hover
    /// handlers rely on Start having gone past the saved-language return.
    /// </summary>
    PopVisible languageDetailsPopVisible;

    void Awake () {
        instance = this;
    }

    /// <summary>
    /// Column parents holding the learn buttons, or the single English button; all are destroyed
    /// and cleared whenever the native language changes.
    /// </summary>
    List<Transform> parents = new List<Transform> ();
    /// <summary>
    /// Images of the native-language buttons, recoloured so that only the chosen one is
    /// highlighted.
    /// </summary>
    List<Image> nativeLanguagaImages = new List<Image> ();
    void Start () {
        // Movement stays off until SelectLanguage turns it back on.
        if (PlayerMovement.instance != null) {
            PlayerMovement.instance.canMove = false;
        }

        // A saved choice bypasses the menu, learning English again when the save says so.
        if (PlayerManager.instance != null && !string.IsNullOrEmpty (PlayerManager.instance.saveGameInfo.chosenLanguage)) {
            SelectLanguage (PlayerManager.instance.saveGameInfo.chosenLanguage, PlayerManager.instance.saveGameInfo.learningEnglish);
            return;
        }
        languageDetailsPopVisible = languageDetails.transform.parent.GetComponent<PopVisible> ();
        AddToEnglishLanguageButtons ();
        // Learn buttons appear after a one-second delay, separately from the native row.
        LeanTween.delayedCall (1f, () => { CreateButtons (); });
    }

    public void CreateButtons () {
        // Every locale resource becomes one button. At least one is needed, because the padding
        // below reads the first and last columns.
        Object[] langs = Resources.LoadAll ("Locales/");
        GameObject parent = null;
        int i = 0;
        int n = 0;
        parents.Clear ();
        foreach (Object lang in langs) {
            // Starts a new column every 7 buttons, placed 120 units apart from x -180. For
            // example, 10 locales give columns at -180 and -60 holding 7 and 3 buttons.
            if (i % maxLanguagesPerColumn == 0) {
                parent = Instantiate (languageButtonParent, transform.position, Quaternion.identity, canvas.transform);
                RectTransform rct = parent.GetComponent<RectTransform> ();
                rct.anchoredPosition = new Vector3 (-180 + (120 * n), -90);
                parents.Add (parent.transform);
                n++;
            }
            var item = Instantiate (languageButtonPrefab, transform.position, Quaternion.identity, parent.transform);
            string langName = lang.name;
            // Capitalises only the first letter for the label; the raw resource name is kept as
            // the selection value.
            langName =
                char.ToUpper (langName[0]) +
                langName.Substring (1);
            item.GetComponentInChildren<Text> ().text = langName;
            Button b = item.GetComponent<Button> ();

            string value = lang.name;

            // These buttons show details on hover and select their language with learningEnglish
            // false.
            AddListener (b, value, true);
            PopVisible pv = item.GetComponent<PopVisible> ();
            // Languages with at least 10 counted lines are tinted and pop in half a second earlier
            // than the rest.
            if (WordCount (langName) >= 10) {
                pv.startDelay = 1f;
                item.GetComponent<Image> ().color = new Color (1f, 1f, 0.8f, 1f);
            } else {
                pv.startDelay = 1.5f;
            }
            pv.gameObject.SetActive (true);
            i++;

        }
        int lastRowCount = parents[parents.Count - 1].childCount;
        int firstRowCount = parents[0].childCount;
        // Pads the last column with invisible buttons so it matches the first; in the 10-locale
        // example, 4 clear buttons are added.
        int howManyMoreToAdd = firstRowCount - lastRowCount;
        if (howManyMoreToAdd > 0) {
            for (int l = 0; l < howManyMoreToAdd; l++) {
                GameObject item = Instantiate (languageButtonPrefab, transform.position, Quaternion.identity, parents[parents.Count - 1]);
                item.GetComponent<Image> ().color = Color.clear;
                item.SetActive (true);
            }
        }
    }

    void AddToEnglishLanguageButtons () {

        // English comes first and starts highlighted, followed by one button per ToEnglish
        // resource.
        Object[] langs = Resources.LoadAll ("ToEnglish/");
        var item = Instantiate (languageButtonPrefab, transform.position, Quaternion.identity, toEnglishparent.transform);
        string langName = "English";
        item.transform.parent = toEnglishparent.transform;
        item.SetActive (true);
        item.GetComponentInChildren<Text> ().text = langName;
        Image img1 = item.GetComponent<Image> ();
        img1.color = new Color (1f, 1f, 0.8f, 1f);
        nativeLanguagaImages.Add (img1);
        item.GetComponent<Button> ().onClick.AddListener (delegate {
            SetNativeLanguage (img1, langName);
        });
        foreach (Object lang in langs) {
            var item2 = Instantiate (languageButtonPrefab, transform.position, Quaternion.identity, toEnglishparent.transform);
            string langName2 = lang.name;
            langName2 =
                char.ToUpper (langName2[0]) +
                langName2.Substring (1);
            item2.GetComponentInChildren<Text> ().text = langName2;
            item2.SetActive (true);
            Image img = item2.GetComponent<Image> ();
            nativeLanguagaImages.Add (img);
            item2.GetComponent<Button> ().onClick.AddListener (delegate {
                SetNativeLanguage (img, langName2);
            });

        }

        // After a short delay the layout group is turned off, leaving the buttons where it placed
        // them.
        LeanTween.delayedCall (0.1f, () => {
            toEnglishparent.GetComponent<HorizontalLayoutGroup> ().enabled = false;
        });
    }

    /// <summary>
    /// The click passes !showOnMouseOver as learningEnglish. Hover-enabled buttons therefore learn
    /// the named language, and the no-hover English button learns English.
    /// </summary>
    void AddListener (Button b, string value, bool showOnMouseOver = true) {
        b.onClick.AddListener (() => {
            SelectLanguage (value, !showOnMouseOver);
        });

        if (showOnMouseOver) {
            // Adds pointer enter and exit triggers that show and hide the details panel.
            EventTrigger trigger = b.gameObject.AddComponent<EventTrigger> ();

            EventTrigger.Entry entry = new EventTrigger.Entry ();
            entry.eventID = EventTriggerType.PointerEnter;
            entry.callback.AddListener ((eventData) => { ShowLanguageContent (value); });
            trigger.triggers.Add (entry);
            EventTrigger.Entry exit = new EventTrigger.Entry ();
            exit.eventID = EventTriggerType.PointerExit;
            exit.callback.AddListener ((eventData) => { HideLanguageContent (); });
            trigger.triggers.Add (exit);
        }
    }

    /// <summary>
    /// Counts lines in the matching locale text by splitting on a quote followed by a comma and
    /// keeping pieces with no full stop, exclamation mark or question mark. The name is lowercased
    /// to match the resource names.
    /// </summary>
    int WordCount (string lang) {
        lang = lang.ToLower ();
        Object[] langs;
        // Loads all locale resources again on every call, which happens for each button built and
        // each hover.
        langs = Resources.LoadAll ("Locales/");
        int count = 0;
        foreach (Object locale in langs) {
            if (locale.name == lang) {

                string loc = locale.ToString ();
                string[] allLines = loc.Split (new string[] { "\"," }, System.StringSplitOptions.None);

                foreach (string line in allLines) {
                    if (!line.Contains (".") &&
                        !line.Contains ("!") &&
                        !line.Contains ("?")) {
                        count++;
                    }
                }
            }
        }
        return count;

    }

    public void ShowLanguageContent (string lang) {

        int wordCount = WordCount (lang);
        // Speech help is reported when the localization manager has a language code for the raw
        // lowercase name.
        bool canTTS = LocalizationManager.instance.languageCodes.ContainsKey (lang);
        lang = char.ToUpper (lang[0]) + lang.Substring (1);
        if (canTTS) {
            languageDetails.text = lang + " currently has " + wordCount +
                " translated sentences and text to speech pronunciation help.";
        } else {
            languageDetails.text = lang + " currently has " + wordCount +
                " translated sentences.";
        }
        languageDetails.transform.parent.gameObject.SetActive (true);
        languageDetailsPopVisible.Pop ();
    }

    public void HideLanguageContent () {
        languageDetailsPopVisible.popHide ();

    }

    /// <summary>
    /// Highlights the chosen native button and replaces the learn columns. English rebuilds the
    /// full list; any other language shows one button that learns English.
    /// </summary>
    void SetNativeLanguage (Image thisImage, string langName) {

        foreach (Image img in nativeLanguagaImages) {
            img.color = Color.white;
        }
        thisImage.color = new Color (1f, 1f, 0.8f, 1f);

        foreach (Transform p in parents) {
            DestroyImmediate (p.gameObject);
        }
        parents.Clear ();
        if (langName == "English") {
            wantToLearnText.text = "I want to learn";
            CreateButtons ();
        } else {
            // Switches localization to the chosen native language's ToEnglish resource before
            // relabelling the prompt text.
            I18n.SetPath ("ToEnglish/");
            LocalizationManager.instance.SetLanguage (langName.ToLower ());
            LocalizationManager.instance.UpdateText (wantToLearnText);
            var item = Instantiate (languageButtonPrefab, transform.position, Quaternion.identity, canvas.transform);
            parents.Add (item.transform);
            string englishLabel = LocalizationManager.instance.Translate ("English");
            item.GetComponentInChildren<Text> ().text = englishLabel;
            Button b = item.GetComponent<Button> ();
            // The button value is the native language in lowercase, which SelectLanguage stores as
            // the chosen language.
            string value = langName.ToLower ();
            AddListener (b, value, false);
            item.name = "LearnEnglish";
            item.SetActive (true);
            item.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (0, 0, 0);
        }
    }
    /// <summary>
    /// Applies a language choice. learningEnglish selects the ToEnglish resource path and marks the
    /// save; otherwise the Locales path is used.
    /// </summary>
    public void SelectLanguage (string lang, bool learningEnglish = false) {
        if (learningEnglish) {
            I18n.SetPath ("ToEnglish/");
            PlayerManager.instance.saveGameInfo.learningEnglish = true;
        } else {
            I18n.SetPath ("Locales/");
        }
        // The tutorial, click sound and analytics run only when no language had been chosen yet,
        // so a resumed save skips them.
        if (string.IsNullOrEmpty (PlayerManager.instance.saveGameInfo.chosenLanguage)) {
            PlayerMovement.instance.moveTutorial.SetActive (true);
            AudioManagerBehaviour.instance.PlayUiSound ("click");
            AnalyticsManager.instance.LogEvent ("Language: " + lang);
        }
        PlayerManager.instance.saveGameInfo.chosenLanguage = lang;
        SpectatorModeBehaviour.instance.enabled = false;
        // Picks the speech code: English when learning English, or the language's own code if
        // known. With no code, the purple-word flag is set on the save.
        if (PlayerManager.instance.saveGameInfo.learningEnglish) {
            LocalizationManager.instance.currentLanguageCode = LocalizationManager.instance.languageCodes["english"];
        } else if (LocalizationManager.instance.languageCodes.ContainsKey (lang)) {
            LocalizationManager.instance.currentLanguageCode = LocalizationManager.instance.languageCodes[lang];
        } else {
            PlayerManager.instance.saveGameInfo.hasClickedPurpleWord = true;
        }
        PauseMenuBehaviour.instance.gameObject.SetActive (true);
        DictionaryMenuBehaviour.instance.gameObject.SetActive (true);

        LocalizationManager.instance.SetLanguage (lang);

        // Lines are collected first and removed afterwards, since the list cannot be changed while
        // it is being enumerated.
        List<string> toRemove = new List<string> ();

        //need to remove sentences that don't have translations
        foreach (string s in DialogueManager.instance.dialogueStrings) {
            // Each dialogue string needs at least one colon. The text after the first colon, cut
            // at any opening parenthesis and trimmed, is the key checked for a translation.
            string[] lineInfo = s.Split (new char[] { ':' });

            if (!LocalizationManager.instance.HasTranslation (
                    lineInfo[1].Split (new char[] { '(' })[0].Trim ())) {

                toRemove.Add (s);

            }
        }

        foreach (string s in toRemove) {
            DialogueManager.instance.dialogueStrings.Remove (s);

        }

        // Scene and dialogue setup run after pruning, so the NPCs and dialogue assigners only see
        // translated lines.
        BaseSceneBehaviour.instance.CityScene ();
        if (NPCMovementManager.instance != null) {
            NPCMovementManager.instance.AssignDialogue ();
        }
        AssignDialogueBehaviour.instance.Init ();
        PopUpObject.instance.CreateOutlineMaterials ();

        // Russian also drops the apostrophe from the shared word separators. These four scripts
        // each get their own font and alphabet and enable the native-script toggle.
        if (lang.ToLower ().Equals ("russian")) {
            DialogueManager.sepperators = DialogueManager.sepperators.Except (new char[] { '\'' }).ToArray ();
            DialogueManager.instance.currentNativeFont = DialogueManager.instance.cyrillicFont;
            DialogueManager.instance.currentABC = DialogueManager.instance.cyrillicABC;
            ToggleNativeScript.instance.gameObject.SetActive (true);
        } else if (lang.ToLower ().Equals ("chinese")) {
            DialogueManager.instance.currentNativeFont = DialogueManager.instance.chineseFont;
            DialogueManager.instance.currentABC = DialogueManager.instance.chineseABC;
            ToggleNativeScript.instance.gameObject.SetActive (true);
        } else if (lang.ToLower ().Equals ("greek")) {
            DialogueManager.instance.currentNativeFont = DialogueManager.instance.greekFont;
            DialogueManager.instance.currentABC = DialogueManager.instance.greekABC;
            ToggleNativeScript.instance.gameObject.SetActive (true);
        } else if (lang.ToLower ().Equals ("japanese")) {
            DialogueManager.instance.currentNativeFont = DialogueManager.instance.japaneseFont;
            DialogueManager.instance.currentABC = DialogueManager.instance.japaneseABC;
            ToggleNativeScript.instance.gameObject.SetActive (true);
        }

        // Movement comes back a tenth of a second later rather than in the same frame as the
        // click.
        LeanTween.delayedCall (0.1f, () => { PlayerMovement.instance.canMove = true; });
        // Learning English also removes the apostrophe from the separators.
        if (learningEnglish) {
            DialogueManager.sepperators = DialogueManager.sepperators.Except (new char[] { '\'' }).ToArray ();
        }

        // Selectable words and the gate word count are set up last, after the language and
        // dialogue are fixed.
        ConceptDictionary.InitSelectableWords (learningEnglish);
        GateProgressBehaviour.instance.UpdateWordCount ();
    }
}
