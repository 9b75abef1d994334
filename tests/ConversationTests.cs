// Talking to a character, the picture game, the meaning game and questions, with the Swap
// scripts button of a Russian conversation.
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the Rabbit and Bird conversations through typed answers, button presses and waits, then
/// checks the printed log, the live game singletons and the save record. Each test starts from
/// Talking, which picks a language and clicks a character. Each GameRun.Do call returns only the
/// text printed during that call, while game.All holds the whole log since the run began.
/// PickMeaning reads the expected answer out of the meaning game's private state by reflection, so
/// a test can answer without knowing which choice is right.
/// </summary>
public class ConversationTests
{
    /// <summary>
    /// Builds a new run, waits 2 seconds for the language menu, presses the language, waits 0.5
    /// seconds, clicks the character and waits 6 seconds for the conversation's first screen. The
    /// caller owns the returned run and disposes it with using, which deletes its preferences file.
    /// </summary>
    static GameRun Talking(string character, string language = "German")
    {
        var game = new GameRun();
        game.Do("wait 2", "press " + language, "wait 0.5", "click " + character, "wait 6");
        return game;
    }

    // Presses one wrong choice first (it costs a life) when asked to, then the right one.
    static string PickMeaning(GameRun game, bool wrongFirst = false)
    {
        // The answer comes from the private field wordToSelect on the current
        // ConceptSceneBehaviour and is lowercased before it is compared with button labels, so
        // this helper can only be called while the meaning question is on screen.
        string right = ((string)typeof(ConceptSceneBehaviour).GetField("wordToSelect", BindingFlags.Instance | BindingFlags.NonPublic)
            .GetValue(ConceptSceneBehaviour.instance)).ToLower();
        string output = "";
        // The choice buttons are the children of ButtonParent under selectWordParent, and each
        // one's label is read from its Text component.
        foreach (Transform choice in ConceptSceneBehaviour.instance.selectWordParent.transform.Find("ButtonParent"))
        {
            string label = choice.GetComponentInChildren<UnityEngine.UI.Text>().text;
            // With wrongFirst, the first label that differs from the answer is pressed while
            // nothing has been recorded yet, and its printed text is kept so the caller can find
            // the failure sound.
            if (wrongFirst && label != right && output == "") output += game.Do("press " + label, "wait 1");
        }
        // The right answer is pressed last, followed by a 2 second wait, and the returned text
        // covers the wrong press too.
        return output + game.Do("press " + right, "wait 2");
    }

    [Fact]
    public void TalkingToACharacter()
    {
        using var game = Talking("Rabbit");
        // While talking, the camera hangs under the player and walking is blocked; both are
        // checked again after the conversation ends.
        Assert.Equal(PlayerMovement.instance.transform, CameraBehaviour.instance.transform.parent);
        Assert.False(PlayerMovement.instance.canMove);
        Assert.Contains("Speech: Ehrlich gesagt, wir bekommen", game.All);
        PickMeaning(game);
        string next = game.Do("press Continue", "wait 6");
        Assert.Contains("Speech: Mein <color=#ff0000ff>Papa</color> ist zu Hause.", next);
        Assert.Contains("[analytics] Level 1", game.All);
        // The learnt word is typed in English, and the reply must show Papa as a link.
        string known = game.Do("type dad", "key Return", "wait 1");
        Assert.Contains("<link=id_01>Papa</link>", known);
        string end = game.Do("press Continue", "wait 2");
        Assert.Contains("saving game", end);
        Assert.Null(CameraBehaviour.instance.transform.parent);
        Assert.True(ConceptSceneBehaviour.instance == null);
        Assert.True(PlayerMovement.instance.canMove);
        // The Rabbit is expected to stand at (-12, 0, 30) once the conversation is over.
        Assert.Equal(new Vector3(-12, 0, 30), GameRun.Find<Transform>("Rabbit").position);
        Assert.Contains("Rabbit: My dad is at home.", PlayerManager.instance.saveGameInfo.usedSentences[1]);
        Assert.Contains("dad", PlayerManager.instance.saveGameInfo.vocabOriginal);
        // Clicking the Bird afterwards opens a fresh conversation, which shows that the first one
        // released the player.
        Assert.Contains("Speech: Willkommen", game.Do("click Bird", "wait 6"));
    }

    [Fact]
    public void PictureGameCostsLives()
    {
        using var game = Talking("Bird");
        Assert.Contains("Word To Learn: Type the English word for Mädchen", game.All);
        // A two-word answer is refused with a hint and costs a life, leaving 1. After that failure
        // the help button is no longer interactable, so pressing Help does not change the count.
        string twoWords = game.Do("type small girl", "key Return", "wait 1");
        Assert.Contains("Word To Learn: The answer is only one word", twoWords);
        Assert.Contains("[sound] failure", twoWords);
        Assert.Equal(1, PlayerManager.instance.lives);
        Assert.False(ConceptSceneBehaviour.instance.helpButton.interactable);
        game.Do("press Help", "wait 1");
        Assert.Equal(1, PlayerManager.instance.lives);

        // The second wrong guess takes lives to 0 and ends the word with a Continue button, and
        // nothing is added to the learnt words.
        string none = game.Do("type dog", "key Return", "wait 1");
        Assert.Equal(0, PlayerManager.instance.lives);
        Assert.Contains("Word To Learn: No guesses remaining", none);
        Assert.Contains("Continue Label: Continue", none);
        Assert.Empty(PlayerManager.instance.saveGameInfo.vocabOriginal);
        // Going on past the lost word must not print any error.
        Assert.DoesNotContain("[error]", game.Do("wait 3", "key Return", "wait 1"));
    }

    [Fact]
    public void HelpShowsTheThirdPicture()
    {
        using var game = Talking("Bird");
        Assert.False(ConceptSceneBehaviour.instance.conceptImages[2].gameObject.activeSelf);
        // Help costs a life, plays the failure sound and reveals the third picture, which starts
        // hidden.
        Assert.Contains("[sound] failure", game.Do("press Help", "wait 1"));
        Assert.True(ConceptSceneBehaviour.instance.conceptImages[2].gameObject.activeSelf);
        Assert.Equal(1, PlayerManager.instance.lives);
        Assert.Equal("small", ConceptSceneBehaviour.instance.conceptImages[0].sprite.name);
        game.Do("type girl", "key Return", "key Return", "wait 1");
        Assert.Equal("Mädchen", PlayerManager.instance.saveGameInfo.vocabTranslated[0]);
        // After girl is accepted, the next word prompt asks for Vogel.
        Assert.Contains("Word To Learn: Type the English word for Vogel", game.Do("wait 3", "key Return", "wait 1"));
        Assert.Single(PlayerManager.instance.saveGameInfo.vocabOriginal);
        // Splitting the log on the marker and skipping the first piece leaves one piece per
        // occurrence, so Single means exactly one Level event was logged.
        Assert.Single(game.All.Split("[analytics] Level").Skip(1));
    }

    [Fact]
    public void OnlyTheSynonymOfThePicturedWordIsRight()
    {
        using var game = Talking("Rabbit");
        PickMeaning(game);
        game.Do("press Continue", "wait 6");
        // In the second Rabbit line, speak is refused with Try again, while father is accepted and
        // saved as father.
        Assert.Contains("Word To Learn: Try again", game.Do("type speak", "key Return", "wait 1"));
        Assert.Contains("[sound] success", game.Do("type father", "key Return", "wait 1"));
        Assert.Contains("father", PlayerManager.instance.saveGameInfo.vocabOriginal);
    }

    [Fact]
    public void PickingTheMeaningOfAWord()
    {
        using var game = Talking("Rabbit");
        Assert.Contains("Word Question: What do you think \"", game.All);
        // With one wrong press before the right one, both sounds are logged, exactly one life is
        // lost and the word is stored once.
        string picked = PickMeaning(game, true);
        Assert.Contains("[sound] failure", picked);
        Assert.Contains("[sound] success", picked);
        Assert.Equal(1, PlayerManager.instance.lives);
        Assert.Single(PlayerManager.instance.saveGameInfo.vocabOriginal);
    }

    [Fact]
    public void AnsweringAQuestion()
    {
        using var game = Talking("Bird");
        // Finishes the Bird's two word screens, girl and then bird, so the next screen is the
        // yes/no question.
        game.Do("type girl", "key Return", "wait 1", "press Continue", "wait 6", "type bird", "key Return", "wait 1", "press Continue", "wait 6");
        string question = PickMeaning(game);
        Assert.Contains("Player Answer: yes", question);
        // Other Answer flips the shown answer between yes and no on each press.
        Assert.Contains("Player Answer: no", game.Do("press Other Answer"));
        Assert.Contains("Player Answer: yes", game.Do("press Other Answer"));
        // A third flip leaves no, and Answer submits it. The saved sentence carries the (no)
        // marker, and the Rabbit's dialogue gains only the line tagged Bird+1no.
        game.Do("press Other Answer", "press Answer", "press Continue", "wait 2");
        Assert.Contains("Bird: Do you like the island?(no)\n", PlayerManager.instance.saveGameInfo.usedSentences);
        var rabbit = GameRun.Find<NPCDialogue>("Rabbit");
        Assert.Contains("Rabbit: That is a pity.(Bird+1no)\n", rabbit.dialogue);
        Assert.DoesNotContain("Rabbit: I am happy you like it.(Bird+1yes)\n", rabbit.dialogue);
        Assert.Equal(new Vector3(-12, 0, 30), rabbit.transform.position);
    }

    [Fact]
    public void SwappingScriptsInARussianConversation()
    {
        using var game = Talking("Bird", "Russian");
        Assert.Contains("Speech: Privet, malenkaya <color=#ff0000ff>devochka</color>.", game.All);
        // Swap Script switches both the speech line and the word prompt between Latin
        // transliteration and Cyrillic. The choice is stored in showNativeScript, and a second
        // press switches back.
        string native = game.Do("press Swap Script", "wait 1");
        Assert.Contains("Speech: Привет, маленькая <color=#ff0000ff>девочка</color>.", native);
        Assert.Contains("Word To Learn: Type the English word for девочка", native);
        Assert.True(PlayerManager.instance.saveGameInfo.showNativeScript);
        Assert.Contains("Speech: Privet, malenkaya <color=#ff0000ff>devochka</color>.", game.Do("press Swap Script", "wait 1"));
        Assert.False(PlayerManager.instance.saveGameInfo.showNativeScript);
    }
}
