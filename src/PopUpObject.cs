/*
 * Shows the word pop-up: a panel with the word and a "learnt" fanfare, plus a second camera that
 * looks at a clone of the clicked object on its own layer. Pop records new words in the save
 * record, places the camera according to the word, and tweens its field of view. Hide removes the
 * panel, clone and camera and returns control to PlayerMovement. UpdateWord fills the text and
 * plays speech from a translation string split on '/'. CreateOutlineMaterials puts outlined copies
 * of the registered materials onto translatable objects, and Pop puts the originals back on
 * objects named after the clicked word.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ArabicSupport;

public class PopUpObject : MonoBehaviour
{
    public  static PopUpObject      instance;

    private TMPro.TextMeshProUGUI   txt;
    private TMPro.TextMeshProUGUI   fanfareText;
    public  Camera                  popUpCamera;
    private PopVisible              popVisible;
    public  Shader                  outLineShader;
    public  GameObject              popUpSceneFader;

    public  Color                   outlineColor;
    public  Color                   speechBubbleColor;

    private LTDescr                 lt;
    private LTDescr                 camTween;
    private GameObject              clone;
    private string                  wordTranslated;
    private string                  wordNativeScript;
    private bool                    hasNativeWord;
    private string                  word;
    private static      Action      fh;

    /// <summary>
    /// Read by PopUpBehaviour before it opens a pop-up.
    /// </summary>
    internal bool                   canPop                  = true;
    public  bool                    weatherComment;
    /// <summary>
    /// Filled by PopUpBehaviour.Start with distinct shared materials. outlineMaterials holds one
    /// outlined copy of each, with the same name.
    /// </summary>
    public  List<Material>          originalMaterials       = new List<Material>();
    public  List<Material>          outlineMaterials        = new List<Material>();
    public  List<PopUpBehaviour>    popUpBehaviours         = new List<PopUpBehaviour>();

    void Awake() {
        instance    = this;
        popVisible  = GetComponent<PopVisible>();
        // The first and second TextMeshPro children are taken as the word text and the fanfare
        // text, so their order in the hierarchy matters.
        txt         = GetComponentsInChildren<TMPro.TextMeshProUGUI>()[0];
        fanfareText = GetComponentsInChildren<TMPro.TextMeshProUGUI>()[1];

        // The panel stays hidden at zero scale until Pop scales it to one.
        transform.localScale = Vector3.zero;
    }

    public void CreateOutlineMaterials() {
        foreach(var material in originalMaterials) {
            Material tempMaterial = new Material(outLineShader);

            // An outline copy of a snowy material is added to the snow lists together with its
            // source's _Color, so it is listed alongside its source.
            if(WeatherBehaviour.instance.snowBehaviour.snowyMaterials.Contains(material)) {
                WeatherBehaviour.instance.snowBehaviour.snowyMaterials.Add(tempMaterial);
                WeatherBehaviour.instance.snowBehaviour.orignalColors.Add(material.GetColor("_Color"));
            }

            tempMaterial.CopyPropertiesFromMaterial(material);
            tempMaterial.shader = outLineShader;
            outlineMaterials.Add(tempMaterial);
            // The copy takes the source's name. The name loops below and in
            // RestoreInstanceMaterials rely on this to pair copies with originals.
            tempMaterial.name = material.name;
            tempMaterial.SetFloat("_Outline", 0.005f);
            tempMaterial.SetColor("_OutlineColor", outlineColor);
        }
        foreach(var pubObject in popUpBehaviours) {
            if(!LocalizationManager.instance.HasTranslation(pubObject.name)) {
                continue;
            }
            foreach(var mesh in pubObject.meshes) {
                List<Material> myMaterials = new List<Material>();
                foreach(var sharedMaterial in mesh.sharedMaterials) {
                    string materialName = sharedMaterial.name;
                    foreach(var tempMaterial in outlineMaterials) {
                        // Each shared material is replaced by every outline copy whose name
                        // matches. A material with no match is left out of the new array.
                        if(tempMaterial.name.Equals(materialName)) {
                            myMaterials.Add(tempMaterial);
                        }
                    }
                }
                // Assigning mesh.materials replaces this renderer's array. Its sharedMaterials
                // then return the copies, whose names still match the originals.
                mesh.materials = myMaterials.ToArray();
            }
        }
    }
 
    private void RestoreInstanceMaterials(string instanceName) {
        foreach(var pubObject in popUpBehaviours) {
            if(pubObject == null) {
                continue;
            }
            if(!pubObject.name.Equals(instanceName)) {
                continue;
            }
            foreach(var mesh in pubObject.meshes) {
                List<Material> myMaterials = new List<Material>();
                foreach(var sharedMaterial in mesh.sharedMaterials) {
                    string materialName = sharedMaterial.name;
                    foreach(var tempMaterial in originalMaterials) {
                        if(tempMaterial.name.Equals(materialName)) {
                            myMaterials.Add(tempMaterial);
                        }
                    }
                }
                mesh.materials = myMaterials.ToArray();
            }
        }
    }

    private static bool isPointOverUI()
    {
        return EventSystem.current.IsPointerOverGameObject();
    }

    public void Pop(string currentWord, GameObject popUpObject, bool isBusStop = false, bool weatherCmnt = false)
    {
        if(isPointOverUI()) {
            return;
        }
        // Every registered object named like the word gets its original materials back, which
        // removes its outline.
        RestoreInstanceMaterials(currentWord);


        popUpSceneFader.SetActive(true);

        word            = currentWord;
        weatherComment  = weatherCmnt; 
       
        UpdateWord();

        // Pending tweens on this panel and PopVisible's scale and delay are cancelled, so a hide
        // left over from an earlier show cannot shrink the new panel.
        LeanTween.cancel(gameObject);
        if(popVisible.ltScale != null) {
            LeanTween.cancel(popVisible.ltScale.uniqueId);
        }
        if(popVisible.delayPop != null) {
            LeanTween.cancel(popVisible.delayPop.uniqueId);
        }

        transform.localScale             = Vector3.zero;
        if(NPCMovementManager.instance.currentStoppedNPC != null) {
            NPCMovementManager.instance.currentStoppedNPC.Continue();
        }
        // Words are stored with '+' replaced by spaces, so "book+store" is checked as "book
        // store".
        bool        isNewWord           = !PlayerManager.instance.saveGameInfo.vocabOriginal.Contains(word.Replace('+', ' '));

        if(isNewWord) {
            AudioManagerBehaviour.instance.PlayUiSound("success");
            if(PlayerManager.instance.saveGameInfo.learningEnglish) {
                Debug.Log(LocalizationManager.instance.GetLanguage());
                // The translated template has its "X" replaced with wordTranslated, which
                // UpdateWord set just above.
                string fanfareString    = LocalizationManager.instance.Translate("You learnt the word for X", true);
                fanfareString           = fanfareString.Replace("+", " ");
                fanfareText.text        = fanfareString.Replace("X", wordTranslated);
            }
            else {
                fanfareText.text        = "You learnt the word for " + word;
            }
            word                        = word.Replace('+', ' ');
        
            PlayerManager.instance.saveGameInfo.vocabOriginal.Add    (word);
            // The word count updates after the original word is added and before its translation
            // is added.
            GateProgressBehaviour.instance.UpdateWordCount();
            PlayerManager.instance.saveGameInfo.vocabTranslated.Add  (wordTranslated);
            
            if(!String.IsNullOrEmpty(wordNativeScript)) {
                // The native script is stored as a single "translated,native" entry.
                PlayerManager.instance.saveGameInfo.nativeScriptDic.Add(wordTranslated + "," + wordNativeScript);
            }
        }
        else {
            AudioManagerBehaviour.instance.PlayUiSound("click");
            fanfareText.text                = String.Empty;
        }
        transform.localScale                = new Vector3(1f, 1f, 1f);

        float               targetFOV       = 70f;
     
        if(clone != null) {
            DestroyImmediate(clone);
        }
        if(popUpObject != null) {
            Transform       tempParent      = popUpObject.transform.parent;
            popUpObject.transform.parent    = null;
            // The clicked object is detached only for the Instantiate call and then reattached to
            // its previous parent.
            clone                           = Instantiate(popUpObject); 
            popUpObject.transform.parent    = tempParent;
            clone.name                      = "PopUpObject";    

            // The view centre comes from the object's own collider, or from the first collider
            // among its children when it has none.
            var             col             = popUpObject.GetComponent<Collider>();
            Vector3         objectCenter    = Vector3.zero;
            if(col != null) {                          
               objectCenter                 = col.bounds.center;                 
            }
            else {
                col                         = popUpObject.GetComponentInChildren<Collider>();
                objectCenter                = col.bounds.center;
            }
            
            float           magnitude       = col.bounds.size.magnitude;

            // By default the camera sits along the object's right axis at 2 + diagonal / 3. A
            // bounds diagonal of 6 puts it 4 units out.
            Vector3         camDirection    = objectCenter + popUpObject.transform.right * (2 + magnitude / 3);

            // The bus-stop placement can still be overridden by the word rules below.
            if(isBusStop) {
                camDirection                = objectCenter + popUpObject.transform.forward * 5;
                camDirection                = new Vector3(camDirection.x, camDirection.y + 3.5f, camDirection.z);
            }
            bool        flipAxis            = true;

            // The first matching rule wins, and Contains matches substrings, so any word
            // containing "bar" takes the bar branch. "book store" is caught by the shop rule
            // before the "book" rule.
            if(word.Contains("curtain") || word.Contains("roof") || word.Contains("sea") || word.Contains("fish")) {
                Debug.Log("curtain");
                camDirection                = objectCenter + popUpObject.transform.up * 5;
            }
            else if(word.Contains("flower")) {
                camDirection                = objectCenter + popUpObject.transform.up * 2;
            }
            else if(word.Contains("rubbish")) {
                camDirection                = objectCenter + popUpObject.transform.forward * 2;
            }
            else if(word.Contains("bar")||word.Contains("restaurant")||word.Contains("bakery") || word.Contains("book store")) {
                camDirection                    = objectCenter + popUpObject.transform.forward * -2.5f;
            }
            else if(word.Contains("book") || word.Contains("bread") || word.Contains("bottle") || word.Contains("glass")) {
                targetFOV                       = 20;
                camDirection                    = objectCenter + popUpObject.transform.forward;
                camDirection                    = new Vector3(camDirection.x + 5f, camDirection.y + 3.5f, camDirection.z);
            }
            else if(word.StartsWith("one") || word.StartsWith("two") || word.StartsWith("three") || word.StartsWith("four") || word.StartsWith("five") || word.StartsWith("six") || word.StartsWith("seven") || word.StartsWith("eight") || word.StartsWith("nine")){
                camDirection                    = objectCenter + popUpObject.transform.up * 4;
                // Number words view from straight above. Clearing flipAxis zeroes the camera's yaw
                // after LookAt.
                flipAxis                        = false;
            }
            else if(word.StartsWith("black") || word.StartsWith("brown") || word.StartsWith("purple") || word.StartsWith("green") || word.StartsWith("blue") || word.StartsWith("red")|| word.StartsWith("orange") || word.StartsWith("yellow") || word.StartsWith("pink") || word.StartsWith("grey")){
                targetFOV                       = 80f;
                camDirection                    = objectCenter + popUpObject.transform.forward;
            }

            popUpCamera.transform.position = camDirection;
            popUpCamera.transform.LookAt(objectCenter);

            if(!flipAxis) {
                popUpCamera.transform.eulerAngles = new Vector3(popUpCamera.transform.eulerAngles.x, 0, popUpCamera.transform.eulerAngles.z);
            }

            popUpCamera.gameObject.SetActive(true);

            int                 popUpLayer = LayerMask.NameToLayer("PopUpObjects");
            // Layer is set on each GameObject separately, so the whole clone hierarchy is walked.
            SetLayerRecursively(clone, popUpLayer);
            
        }

        if(lt != null) {
            LeanTween.cancel(lt.uniqueId);
        }
        // The previous FOV tween is cancelled so two tweens don't both set the field of view. The
        // new one narrows from 180 to targetFOV (70 unless a rule changed it) over 0.25 s.
        if(camTween != null) {
            LeanTween.cancel(camTween.uniqueId);
        }
        camTween = LeanTween.value (popUpCamera.gameObject, 180f, targetFOV, 0.25f).setOnUpdate((float val) => {
            popUpCamera.fieldOfView = val;
        })
         .setEase(LeanTweenType.easeInOutSine);
    }

    public void Hide() {
        // Movement is released at once, but showingPopUp only clears after 0.1 s. PopUpBehaviour
        // checks that flag, so the click that closes the pop-up cannot reopen one.
        PlayerMovement.instance.canMove         = true;
        LeanTween.delayedCall(0.1f, ()=> {
            PlayerMovement.instance.showingPopUp = false;
        });
        popUpSceneFader.SetActive(false);
        gameObject.transform.localScale         = Vector3.zero;
        if(clone != null) {
            DestroyImmediate(clone);
        }
       
        popUpCamera.gameObject.SetActive(false);
    }

    void SetLayerRecursively(GameObject obj, int layer) 
    {
        obj.layer = layer;
 
        foreach (Transform child in obj.transform)
            SetLayerRecursively(child.gameObject, layer);
    }

    public void UpdateWord() {
        wordNativeScript                = null;
        hasNativeWord                   = false;
        if(PlayerManager.instance.saveGameInfo.learningEnglish) {
            txt.text                    = word;
            TTSBehaviour.PlayAudio(word);
            // Learners of English see and hear the English word. Field 0 of the '/'-split
            // translation becomes wordTranslated.
            wordTranslated              = LocalizationManager.instance.Translate(word, true).Split('/')[0];
        

        }
        else {
            int          numberOfParts  = LocalizationManager.instance.Translate(word, true).Split('/').Length;
            wordTranslated              = LocalizationManager.instance.Translate(word, true).Split('/')[0];
            // Field 0 is always the translated word. For weather comments, the native script is
            // field 2 and is used only when there are three or more fields. Otherwise it is field
            // 1. Example: "a/b" speaks "b" normally but speaks "a" as a weather comment.
            if(weatherComment) {
                if(numberOfParts <= 2) {
                    TTSBehaviour.PlayAudio(wordTranslated);
                }
                else {
                    hasNativeWord       = true;
                    wordNativeScript    = LocalizationManager.instance.Translate(word, true).Split('/')[2];
                    TTSBehaviour.PlayAudio(wordNativeScript);

                }
            }
            else {
                hasNativeWord               = numberOfParts > 1;
                if(hasNativeWord) {
                    wordNativeScript        = LocalizationManager.instance.Translate(word, true).Split('/')[1];
                    TTSBehaviour.PlayAudio(wordNativeScript);
                
                }
                else {
                    TTSBehaviour.PlayAudio(wordTranslated);
                }

            }

            // With native script turned on, a word without it shows a notice instead of the
            // translation.
            if(hasNativeWord && PlayerManager.instance.saveGameInfo.showNativeScript) {
                LocalizationManager.instance.SetFont(txt);
                txt.text                = wordNativeScript;
            }
            else if(!hasNativeWord && PlayerManager.instance.saveGameInfo.showNativeScript) {
                txt.font                = DialogueManager.instance.latinFont;
                txt.text                = "No native script for this word!";
            } 
            else {
                txt.font                = DialogueManager.instance.latinFont;
                txt.text                = wordTranslated;
            }
        }
    }
}
