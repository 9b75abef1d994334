/*
 * Plays the shared currentWord on every left-mouse press anywhere. PlayAudio does nothing when the
 * learned language has no code and English is not being learned. Otherwise it records that a word
 * was clicked, translates the word unless English is being learned, and passes the result to
 * AudioManagerBehaviour.SubmitWebGLEvent.
 */
using UnityEngine;
using TMPro;

public class TTSBehaviour : MonoBehaviour
{
    TextMeshProUGUI txt;

    AudioClip audioClip;

    public static string currentWord;
    private void Start()
    {
        txt = GetComponentInChildren<TextMeshProUGUI>();
    }
    
    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
	    {
	        PlayAudio(currentWord);
	    }
    }
    
    public static void PlayAudio(string word)
    {
        if (!LocalizationManager.instance.languageCodes.ContainsKey(LocalizationManager.instance.languageToLearn) && !PlayerManager.instance.saveGameInfo.learningEnglish) return;

        PlayerManager.instance.saveGameInfo.hasClickedPurpleWord = true;

        if (!PlayerManager.instance.saveGameInfo.learningEnglish) word = LocalizationManager.instance.Translate(word, true);

        AudioManagerBehaviour.instance.SubmitWebGLEvent(word);
    }
    
}
