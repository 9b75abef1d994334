/*
 * Wraps a shared Mgl.I18n object as a scene singleton. Awake caches that object and publishes
 * instance, Start sets the starting language, and other components then call Translate,
 * HasTranslation, UpdateText or SetFont. Translate cleans up raw text before the lookup and falls
 * back to that cleaned text when the lookup gives nothing. SetFont picks a font from
 * DialogueManager by comparing the current locale string against a few language names.
 */
using UnityEngine;
using System.Resources;
using System.Collections.Generic;
using System;
public class LocalizationManager : MonoBehaviour
{
    Mgl.I18n i18n;
    /// <summary>
    /// Set in Awake. UpdateText and SetFont go through this field rather than this, so they act on
    /// whichever instance woke last.
    /// </summary>
    public static LocalizationManager instance;
    public string languageToLearn;
     public Dictionary<string,string> languageCodes = new Dictionary<string, string>()
    {
        {"dutch", "nl-nl"},
        {"finnish", "fi-fi"},
        {"french", "fr-fr"},
        {"german", "de-de"},
        {"italian", "it-it"},
        {"japanese", "ja-jp"},
        {"norwegian", "nb-no"},
        {"portuguese", "pt-br"},
        {"spanish", "es-es"},
        {"swedish", "sv-se"},
        {"chinese", "zh-cn"},
        {"catalan", "ca-es"},
        {"danish", "da-dk"},
        {"russian", "ru-ru"},
        {"english", "en-gb"},
    };
    public string currentLanguageCode;
    private void Awake()
    {
        i18n = Mgl.I18n.Instance;
        instance = this;
    }
    private void Start()
    {
        // Start runs after this object's Awake, so i18n is already cached when the first language
        // is set.
        InitLanguage();
    }
    public void SetLanguage(string locale){
        // The value is kept in languageToLearn as well as passed to the library; InitLanguage
        // passes a language name such as german here.
        languageToLearn = locale;
        Mgl.I18n.SetLocale(locale);
    }
    public string GetLanguage(){
        return Mgl.I18n.GetLocale();
    }
    public string Translate(string txt, bool debug = true)
    {
        // Null or empty input returns null, not an empty string.
        if (string.IsNullOrEmpty(txt))
        {
            return null;
        }
        txt = txt.Trim();
        // This matches a literal backslash followed by n, not a newline: text typed as "  Hello\n
        // " trims to Hello\n and is then cut to Hello.
        if (txt.EndsWith("\\n"))
        {
            txt = txt.Substring(0, txt.Length-2);
        }
        int i;
        // Whole numbers such as 42 are returned as they are, with no lookup.
        bool isInt = int.TryParse(txt, out i);
        if (isInt)
        {
            return txt;
        }
        if (txt.Contains("\\n"))
        {
            txt = txt.Replace("\\n", "\n");
        }
        string toReturn = i18n.__(txt, debug);
        // When the lookup gives nothing, the cleaned text is returned, so an untranslated line
        // still shows its own words.
        if (string.IsNullOrEmpty(toReturn))
        {
            return txt;
        }
        return toReturn;
    }
    public bool HasTranslation(string txt){
        // Unlike Translate, the text goes to the lookup with no trimming or backslash handling, so
        // the same raw string can get a different answer here.
        string toReturn = i18n.__(txt, true);
        if (string.IsNullOrEmpty(toReturn))
        {
            return false;
        }
        else{
            return true;
        }
    }
    public void UpdateText(UnityEngine.UI.Text txt)
    {
        // Overwrites the component's text with its translation; the three overloads differ only in
        // the component type.
        string toReturn = instance.Translate(txt.text);
        txt.text = toReturn;
    }
    public void UpdateText(TMPro.TextMeshPro txt)
    {
        string toReturn = instance.Translate(txt.text);
        txt.text = toReturn;
    }
    public void UpdateText(TMPro.TextMeshProUGUI txt)
    {
        string toReturn = instance.Translate(txt.text);
        txt.text = toReturn;
        
    }
    void InitLanguage(){
        SetLanguage("german");
    }
    public void SetFont(TMPro.TextMeshProUGUI txt){
        // Only russian, chinese, greek and japanese switch fonts; any other value leaves the
        // current font untouched.
        if (instance.GetLanguage().Equals("russian")){
            txt.font = DialogueManager.instance.cyrillicFont;
        }
        else if (instance.GetLanguage().Equals("chinese")){
            txt.font = DialogueManager.instance.chineseFont;
        }
        else if (instance.GetLanguage().Equals("greek")){
            txt.font = DialogueManager.instance.greekFont;
        }
        else if (instance.GetLanguage().Equals("japanese")){
            txt.font = DialogueManager.instance.japaneseFont;
        }
    }
    public void SetFont(TMPro.TextMeshPro txt){
        if (instance.GetLanguage().Equals("russian")){
            txt.font = DialogueManager.instance.cyrillicFont;
        }
        else if (instance.GetLanguage().Equals("chinese")){
            txt.font = DialogueManager.instance.chineseFont;
        }
        else if (instance.GetLanguage().Equals("greek")){
            txt.font = DialogueManager.instance.greekFont;
        }
        else if (instance.GetLanguage().Equals("japanese")){
            txt.font = DialogueManager.instance.japaneseFont;
        }
    }
}
