/*
 * Hands each registered character the dialogue lines that start with its name and that the save has
 * not used yet. A used question is saved with the chosen answer only, so lines are compared by the
 * part before the answers.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssignDialogueBehaviour : MonoBehaviour
{
    public static AssignDialogueBehaviour instance;
    public List<NPCDialogue> npcDialgues = new List<NPCDialogue>();

    void Awake()
    {
        instance = this;
    }

    public void Init()
    {
        List<string> used = new List<string>();
        foreach (string s in PlayerManager.instance.saveGameInfo.usedSentences)
        {
            used.Add(s.Split('(')[0]);
        }
        foreach (NPCDialogue npc in npcDialgues)
        {
            npc.dialogue.Clear();
            foreach (string s in DialogueManager.instance.dialogueStrings)
            {
                if (s.StartsWith(npc.name + ":") && !used.Contains(s.Split('(')[0]))
                {
                    npc.dialogue.Add(s);
                }
            }
            npc.Init();
        }
    }
}
