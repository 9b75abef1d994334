/*
 * Shows a dictionary panel listing each word the player has learned, with its translation, an
 * optional native-script pronunciation and a text-to-speech button. ToggleOpen opens and closes
 * the panel. It closes the pause menu and, on opening, stops the player and clones the hidden
 * template entry once for each word not yet listed. Update closes the panel on Escape or on a
 * click outside it, using the pointer enter/exit callbacks. isOpening ignores toggles for 0.1 s
 * after each toggle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DictionaryMenuBehaviour : MonoBehaviour {
    internal bool isOpen;

    public GameObject dictionary;

    public static DictionaryMenuBehaviour instance;
    public GameObject entry;
    internal GameObject openButton;
    private RectTransform rectTransform;
    private PopVisible popVisible;
    public TextMeshProUGUI wordCount;
    public Scrollbar scrollbar;

    private bool pressedMouse;
    private bool mouseIsOverMenu;
    
    private bool isOpening;
    
    void Awake() {
        instance = this;
        openButton = gameObject;
        rectTransform = dictionary.GetComponent<RectTransform>();
        popVisible = dictionary.GetComponent<PopVisible>();
        
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update() {
        if (isOpen) {
            // mouseIsOverMenu comes only from OnPointerEnter/OnPointerExit, so those must be wired
            // to the panel for outside clicks to be detected.
            if (Input.GetMouseButtonUp(0) && !mouseIsOverMenu) {
                ToggleOpen();
            }

            if (Input.GetKeyDown(KeyCode.Escape)) {
                ToggleOpen();
            }
        }
    }

    public void OnPointerEnter() {
        mouseIsOverMenu = true;
        pressedMouse = false;
    }
	
    public void OnPointerExit() {
        mouseIsOverMenu = false;
    }

    public void Open() {
        // Does nothing while the confirm dialogue is open.
        if (!isOpen && !ConfirmDialogueBehaviour.instance.open) ToggleOpen();
    }
    
    public void ToggleOpen() {
        // Calls made within 0.1 s of the previous toggle are ignored.
        if (isOpening) return;
        
        PauseMenuBehaviour.instance.menu.SetActive(false);
        PauseMenuBehaviour.instance.isOpen = false;
        
        LeanTween.cancel(gameObject);

        isOpen = !isOpen;
        
        AudioManagerBehaviour.instance.PlayUiSound("click");
        
        if (isOpen) {
            isOpening = true;
            PlayerMovement.instance.Stop();
            PopulateDictionary();
            dictionary.gameObject.SetActive(true);
        }
        else {
            popVisible.popHide();
        }

        LeanTween.delayedCall(0.1f, () =>
        {
            isOpening = false;
            // Movement is re-enabled after both opening and closing.
            PlayerMovement.instance.canMove = true;
        });
    }

    public void PopulateDictionary() {
        StartCoroutine(UpdateWordCount());
        
        if (PlayerManager.instance.saveGameInfo.vocabOriginal.Count == 0) {
            entry.SetActive(false);
            return;
        }
        List<string> doNotRevisitList = new List<string>();
        int index = 0;
        // Every sibling except the template is a row made earlier, so index continues below them
        // and their words are skipped to avoid duplicates.
        foreach (Transform t in entry.transform.parent) {
            if (!t.name.Equals("Entry")) {
                index++;
                doNotRevisitList.Add(t.GetComponent<TextMeshProUGUI>().text);
            }
        }

        bool setButton = !String.IsNullOrEmpty(LocalizationManager.instance.currentLanguageCode);

        int i = 0;
        Dictionary<string, string> pronDic = new Dictionary<string, string>();
        foreach (string nativeScriptEntry in PlayerManager.instance.saveGameInfo.nativeScriptDic) {
            // Each entry is split into word and pronunciation at its first comma. An entry with no
            // comma, or a repeated word, throws.
            pronDic.Add(nativeScriptEntry.Split(',')[0],nativeScriptEntry.Split(',')[1]);
        }
        
        foreach (string word in PlayerManager.instance.saveGameInfo.vocabOriginal) {
            if (doNotRevisitList.Contains(word)) {
                // i follows the position in vocabOriginal, so vocabTranslated must be parallel to
                // it for the translations to line up.
                i++;
                continue;
            }
            GameObject newItem = Instantiate(entry, entry.transform.position, 
                Quaternion.identity, entry.transform.parent);
            newItem.GetComponent<TextMeshProUGUI>().text = word;

            string translatedWord = PlayerManager.instance.saveGameInfo.vocabTranslated[i];
            string originalWord = word;
            TextMeshProUGUI root = newItem.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
            TextMeshProUGUI pronun = newItem.transform.GetChild(1).GetComponent<TextMeshProUGUI>();
            root.text = translatedWord;
            
            // The pronunciation is looked up by the translated word. If it is found, it is shown
            // in the native font and spoken; otherwise text-to-speech speaks the original word.
            if (pronDic.ContainsKey(PlayerManager.instance.saveGameInfo.vocabTranslated[i])) {
                pronun.font = DialogueManager.instance.currentNativeFont;
                pronun.text = " " + pronDic[PlayerManager.instance.saveGameInfo.vocabTranslated[i]];
                // Without a language code, the sound button is hidden instead.
                if(setButton) AddSoundButtonListener(root.GetComponentInChildren<Button>(), pronun.text);
                else root.transform.GetChild(0).gameObject.SetActive(false);
            }
            else {
                if(setButton) AddSoundButtonListener(root.GetComponentInChildren<Button>(), originalWord);
                else root.transform.GetChild(0).gameObject.SetActive(false);
            }

            i++;
            newItem.SetActive(true);
            RectTransform rect = newItem.GetComponent<RectTransform>();
            // Rows stack 22 units apart, so the fourth row (index 3) sits at (30, -86).
            rect.anchoredPosition = new Vector2(30, -20 - (22 * index));
            index++;
        }

        // The template is hidden again; it is also hidden when the vocabulary is empty.
        entry.SetActive(false);
    }

    private IEnumerator UpdateWordCount() {
        int counter = 0;
        wordCount.text = counter.ToString();
        // The shown count starts at 0, waits 0.5 s, then rises by one every 0.1 s, so 20 words
        // reach 20 after 2.5 s.
        yield return new WaitForSeconds(0.5f);

        foreach (string word in PlayerManager.instance.saveGameInfo.vocabOriginal) {
            yield return new WaitForSeconds(0.1f);
            counter++;
            wordCount.text = counter.ToString();
        }
    }

    private void AddSoundButtonListener(Button b, string value) {
        Debug.Log(value);
        b.onClick.AddListener(() => {
            TTSBehaviour.PlayAudio(value);
        });
    }
}
