/*
 * Drives one wandering creature. Start sets the creature up from its name and registers it with
 * NPCMovementManager, which then steers its NavMeshAgent and calls StartWalking, StopWalking and
 * ShowBubble. ShowBubble picks a random thought, highlights weather words the player hasn't
 * learned and pops the bubble up for four seconds, while UpdateText wraps the chosen text and sets
 * its font. The manager's currentThoughtBubbleNPC points at this creature while its bubble is up.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;
using System.Collections.Generic;
using TMPro;
public class NPCMovement : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        GetComponentInChildren<CameraFacingBillboard>().m_Camera = NPCMovementManager.instance.bubbleCamera;
        thoughBubbleSprite = GetComponentInChildren<SpriteRenderer>();
        audioSource = this.GetComponent<AudioSource>();
        thoughtBubble = transform.Find("Thought Bubble").gameObject;
        thoughtBubbleText = thoughtBubble.GetComponentInChildren<TextMeshPro>();
        thoughtBubble.SetActive(false);
        navMeshAgent = this.GetComponent<NavMeshAgent>();
        anims = GetComponentsInChildren<Animator>();
        int num = 0;
        // The name checks run in order on the lowercased name, so the first match wins. A name
        // that matches none keeps the agent's own speed, the source's own clip and walkType 0. The
        // bunny branch needs at least three audioClips.
        if (this.name.ToLower().Contains("cow"))
        {
            navMeshAgent.speed = 1.5f;
            audioSource.clip = audioClips[0];
            num = 0;
        }
        else if (this.name.ToLower().Contains("raven"))
        {
            navMeshAgent.speed = 1f;
            audioSource.clip = audioClips[1];
            num = 1;
        }
        else if (this.name.ToLower().Contains("bunny"))
        {
            navMeshAgent.speed = 2f;
            audioSource.clip = audioClips[2];
            num = 2;
        }
        else if (this.name.ToLower().Contains("turtle"))
        {
            navMeshAgent.speed = 0.5f;
            audioSource.clip = audioClips[0];
            num = 0;
        }
        // Saved after the name checks so the manager can restore normal speed after it speeds up
        // distant NPCs.
        walkSpeed = navMeshAgent.speed;
        foreach (Animator anim in anims)
        {
            anim.SetInteger("walkType", num);
        }
        NPCMovementManager.instance.npcs.Add(this);
    }
    public enum WalkTypes
    {
        walk = 0,
        hop = 1,
        wobble = 2
    };
    public NavMeshAgent navMeshAgent;
    internal float walkSpeed;
    public Transform targetDestination;
    public WalkTypes walkType;
    public GameObject thoughtBubble;
    private TextMeshPro thoughtBubbleText;
    public Animator[] anims;
    private SpriteRenderer thoughBubbleSprite;

    public AudioSource audioSource;
    public bool specialSentence;

    public void ShowBubble()
    {

        // Does nothing while a bubble is already shown or the player cannot move.
        if (thoughtBubble.activeSelf || !PlayerMovement.instance.canMove)
        {
            return;
        }
        NPCMovementManager.instance.currentThoughtBubbleNPC = this;
        this.thoughtBubble.transform.localScale = Vector3.zero;
        List<string> availableSentences = new List<string>();
        availableSentences.AddRange(NPCMovementManager.instance.thoughtText);
        bool alreadyKnowsWord = false;
        // At most one weather sentence is added, with windy checked before rain and rain before
        // snow. A weather sentence is added only once AssignDialogue has replaced it with a string
        // that differs from its original.
        if (WeatherBehaviour.instance.isWindy && !NPCMovementManager.instance.windySentence.Equals(NPCMovementManager.instance.windySentenceOriginal))
        {
            Debug.Log("windy");
            availableSentences.Add(NPCMovementManager.instance.windySentence);
            alreadyKnowsWord = PlayerManager.instance.saveGameInfo.alreadyKnowsWindWord;
        }
        else if (WeatherBehaviour.instance.isRaining && !NPCMovementManager.instance.rainySentence.Equals(NPCMovementManager.instance.rainySentenceOriginal))
        {
            Debug.Log("raining");
            availableSentences.Add(NPCMovementManager.instance.rainySentence);
            alreadyKnowsWord = PlayerManager.instance.saveGameInfo.alreadyKnowsRainWord;
        }
        else if (WeatherBehaviour.instance.isSnowing && !NPCMovementManager.instance.snowySentence.Equals(NPCMovementManager.instance.snowySentenceOriginal))
        {
            Debug.Log("snowing");
            availableSentences.Add(NPCMovementManager.instance.snowySentence);
            alreadyKnowsWord = PlayerManager.instance.saveGameInfo.alreadyKnowsSnowWord;
        }
        int num = UnityEngine.Random.Range(0, availableSentences.Count);
        // Entries are slash-separated: field 0 is shown, and field 2, when present, is the
        // native-script form. So a/b/c shows a with native c, while a/b uses a for both.
        sentence = availableSentences[num].Split('/')[0];
        sentenceNativeScript = sentence;
        if (availableSentences[num].Split('/').Length > 2)
        {
            sentenceNativeScript = availableSentences[num].Split('/')[2];
        }
        // The bubble is highlighted only when the sentence is in specialSentences and the player
        // does not already know the matching weather word.
        specialSentence = NPCMovementManager.instance.specialSentences.Contains(sentence) && !alreadyKnowsWord;
        if (specialSentence)
        {
            thoughBubbleSprite.color = PopUpObject.instance.speechBubbleColor;
        }
        else
        {
            thoughBubbleSprite.color = Color.white;
        }
        UpdateText();
        thoughtBubble.SetActive(true);
        LeanTween.scale(thoughtBubble, new Vector3(8, 6, 2), .25f);
        // The handle is kept in hideBubble, so the four-second hide can be reached after this call
        // returns.
        hideBubble = LeanTween.delayedCall(4, () =>
        {
            HideBubble();

        });
    }
    public LTDescr hideBubble;
    public void HideBubble()
    {
        thoughtBubble.SetActive(false);
        NPCMovementManager.instance.currentThoughtBubbleNPC = null;
    }

    public void StartWalking()
    {
        audioSource.Play();
    }

    public void StopWalking()
    {
        // Stops only while a clip is playing, so repeated calls do nothing.
        if (!audioSource.isPlaying)
        {
            return;
        }
        audioSource.Stop();
    }
    public List<AudioClip> audioClips = new List<AudioClip>();
    string sentence;
    string sentenceNativeScript;
    public void UpdateText()
    {
        string newStr = string.Empty;
        int lineCount = 0;
        if (PlayerManager.instance.saveGameInfo.showNativeScript)
        {
            LocalizationManager.instance.SetFont(thoughtBubbleText);
            // Wraps by character count. Once more than 25 characters have passed since the last
            // break, the next space becomes a newline and the count restarts, so a space at
            // position 26 or later breaks the line. Native script gets SetFont's language font;
            // otherwise latinFont is used.
            foreach (char c in sentenceNativeScript)
            {
                lineCount++;
                if (lineCount > 25 && c.Equals(' '))
                {
                    newStr += "\n";
                    lineCount = 0;
                }
                else
                {
                    newStr += c;
                }

            }
        }
        else
        {
            thoughtBubbleText.font = DialogueManager.instance.latinFont;
            foreach (char c in sentence)
            {
                lineCount++;
                if (lineCount > 25 && c.Equals(' '))
                {
                    newStr += "\n";
                    lineCount = 0;
                }
                else
                {
                    newStr += c;
                }

            }
        }
        // Underscores become a size-1 space through TextMeshPro rich text; because this happens
        // after wrapping, they never serve as break points.
        newStr = newStr.Replace("_", "<size=1> </size>");
        thoughtBubbleText.text = newStr;
    }
}
