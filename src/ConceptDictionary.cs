/*
 * Holds static word data: concept hints per word, the selectable words, synonyms and names.
 * InitSelectableWords rebuilds the selectable list from five fixed sentences, translating each
 * first when the player is learning English.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConceptDictionary : MonoBehaviour
{
	/// <summary>
	/// Each value lists three comma-separated names for its key word.
	/// </summary>
	public static Dictionary<string , string> conceptDictionary = new Dictionary<string , string>()
	{
		{"girl", "small,female,person"},
		{"bird","plane,animal,feather"},
		{"home", "house,heart,player"},
		{"think", "thinkingFace,cogs,thoughtBubble"},
		{"talk", "speakingFace,speechBubble,talkingPeople"},
		{"dad", "dadAndChild,person,male"}
	};
	public static List<string> selectableWords = new List<string>(){ 
		"you",
		"nice to meet you",
		"I",
		"girl",
		"bird",
		"home",
		"name",
		"think",
		"dad",
		"talk",
		"fence",
		"boat",
		"tree",
		"roof",
		"curtain",
		"like",
		"human",
		"seen",
		"market",
		"her",
		"feels",
		"river",
		"at",
		"going",
		"brother",
		"dinner",
		"morning"
	};

	public static void InitSelectableWords (bool learningEnglish)
	{
		// Clearing discards the built-in list, so that list is used only if this method is never
		// called.
		selectableWords.Clear ();

		List<string> sentences = new List<string>();

		sentences.Add ("Welcome, little girl. You must be new to the island.");
		sentences.Add ("You seem confused. Have you never met a talking bird before?");
		sentences.Add ("You should talk to the rabbit.");
		sentences.Add ("To be honest, we don't get many visitors without feathers or fur. Where are you from?");
		sentences.Add ("Should I tell her how I feel?");

		foreach (string s in sentences) {
			string copy = s;

			if (learningEnglish)
				copy = LocalizationManager.instance.Translate (copy, true);
			
			// Every token is added, so repeated words appear more than once, and Split without
			// options keeps empty entries between adjacent separators.
			string[] split = copy.Split (DialogueManager.sepperators);

			foreach (string piece in split) {
				string word = DialogueManager.RemovePunctuation (piece);
				selectableWords.Add (word);
			}
		}
	}

	public static Dictionary<string , string> synonyms = new Dictionary<string , string>()
	{
		{"talk", "speak"},
		{"dad", "father"}
	};
	public static List<string> names = new List<string>(){
		"Roger"
	};
}
