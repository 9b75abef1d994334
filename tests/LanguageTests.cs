// Choosing a language, learning English, resuming a save, the pause menu.
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the language menu and what choosing a language sets up, the German speaker who learns
/// English, resuming from a saved preferences file, and the pause menu's credits, restart and quit.
/// The resume tests quit a first run, copy its preferences file and hand the copy to a second run,
/// because disposing the first run deletes its own file.
/// </summary>
public class LanguageTests
{
    [Fact]
    public void ChoosingGermanStartsPlay()
    {
        using var game = new GameRun();
        // Hovering German shows its description, including the translated sentence count.
        string menu = game.Do("wait 3", "look", "hover German");
        Assert.Contains("Label: Deutsch", menu);
        Assert.Contains("Label: Russian", menu);
        Assert.Contains("German currently has 17 translated sentences and text to speech pronunciation help.", menu);
        string play = game.Do("press German", "wait 0.5");
        Assert.Contains("[analytics] Language: german", play);
        Assert.Contains("Pause Label: Menu", play);
        Assert.False(ChooseLanguageSceneBehaviour.instance.canvas.activeSelf);
        Assert.True(PlayerMovement.instance.canMove);
        // After German is chosen the Bird has three dialogue lines.
        Assert.Equal(3, GameRun.Find<NPCDialogue>("Bird").dialogue.Count);
    }

    [Fact]
    public void LinesWithoutTranslationArePruned()
    {
        using var game = new GameRun();
        game.Do("wait 2", "press Russian", "wait 0.5");
        // Choosing Russian removes every Rabbit line from the dialogue strings. It also empties
        // the Crocodile's dialogue and hides its UI, while the Bird keeps three lines.
        Assert.DoesNotContain(DialogueManager.instance.dialogueStrings, s => s.StartsWith("Rabbit:"));
        Assert.Empty(GameRun.Find<NPCDialogue>("Crocodile").dialogue);
        Assert.False(GameRun.Find<NPCDialogue>("Crocodile").ui.activeSelf);
        Assert.Equal(3, GameRun.Find<NPCDialogue>("Bird").dialogue.Count);
    }

    [Fact]
    public void LearningEnglishFromGerman()
    {
        using var game = new GameRun();
        // Pressing Deutsch switches the menu to German, and pressing Englisch then chooses English
        // as the language to learn.
        Assert.Contains("Want To Learn: Ich möchte lernen", game.Do("wait 2", "press Deutsch"));
        game.Do("press Englisch", "wait 0.5");
        Assert.True(PlayerManager.instance.saveGameInfo.learningEnglish);
        string popUp = game.Do("click tree");
        Assert.Contains("Word: tree", popUp);
        Assert.Contains("Fanfare: Du hast das Wort für Baum gelernt", popUp);
        // The clicked object's word is shown and spoken in English with en-gb, and the fanfare is
        // in German.
        Assert.Contains("[page] Speak(\"tree\", \"en-gb\")", popUp);
    }

    [Fact]
    public void ResumingASavedGame()
    {
        string prefs;
        using (var first = new GameRun())
        {
            prefs = first.Prefs;
            // Learns tree, walks to (10, 0, 20) and then quits, which writes the save and sets
            // Host.Quit.
            first.Do("wait 2", "press German", "wait 0.5", "click tree", "wait 0.5", "click 10 20", "wait 5", "quit");
            Assert.True(first.Host.Quit);
            // The copy is made inside the using block, because disposing the first run deletes the
            // preferences file.
            File.Copy(prefs, prefs + ".kept");
        }
        using var second = new GameRun(prefs: prefs + ".kept");
        // The old save is read while the second run is being constructed, before any command.
        Assert.Contains("getting old save game", second.All);
        second.Do("wait 1");
        // With a save present, the language menu stays hidden, and the language, learnt words and
        // player position are restored.
        Assert.False(ChooseLanguageSceneBehaviour.instance.canvas.activeSelf);
        Assert.Equal("german", LocalizationManager.instance.GetLanguage());
        Assert.Contains("tree", PlayerManager.instance.saveGameInfo.vocabOriginal);
        Assert.Equal(new Vector3(10, 0, 20), PlayerMovement.instance.transform.position);
    }

    [Fact]
    public void ResumedEnglishLearnerStillLearnsEnglish()
    {
        string prefs;
        using (var first = new GameRun())
        {
            prefs = first.Prefs;
            first.Do("wait 2", "press Deutsch", "press Englisch", "quit");
            File.Copy(prefs, prefs + ".kept");
        }
        using var second = new GameRun(prefs: prefs + ".kept");
        string talk = second.Do("wait 1", "click Bird", "wait 6");
        // The word prompt asks in German for the German word, which shows that learningEnglish
        // survived the save.
        Assert.Contains("Word To Learn: Tippe das deutsche Wort für \"girl\"", talk);
    }

    [Fact]
    public void PauseMenuRestartsAndQuits()
    {
        using var game = new GameRun();
        // Clicking tree twice learns the word and closes the pop-up before the pause menu opens.
        game.Do("wait 2", "press German", "wait 0.5", "click tree", "click tree", "wait 1", "key Escape", "wait 1");
        Assert.True(PauseMenuBehaviour.instance.isOpen);
        Assert.False(PlayerMovement.instance.canMove);
        // Escape closes the credits first, and only a second Escape closes the pause menu and lets
        // the player walk again.
        Assert.Contains("Credits Text:", game.Do("press Credits", "wait 0.5"));
        game.Do("key Escape", "wait 0.5");
        Assert.False(PauseMenuBehaviour.instance.credits.activeSelf);
        game.Do("key Escape", "wait 1");
        Assert.False(PauseMenuBehaviour.instance.menu.activeSelf);
        Assert.True(PlayerMovement.instance.canMove);

        // Restart asks for confirmation. Answering No returns to the pause menu and keeps the
        // learnt words.
        game.Do("key Escape", "wait 1", "press Restart", "wait 1");
        Assert.True(ConfirmDialogueBehaviour.instance.gameObject.activeSelf);
        game.Do("press No", "wait 1");
        Assert.False(ConfirmDialogueBehaviour.instance.gameObject.activeSelf);
        Assert.True(PauseMenuBehaviour.instance.menu.activeSelf);
        Assert.Contains("tree", PlayerManager.instance.saveGameInfo.vocabOriginal);

        // Answering Yes makes a new savegame, clears the learnt words and brings back the language
        // menu.
        string restart = game.Do("press Restart", "wait 1", "press Yes", "wait 2");
        Assert.Contains("creating new savegame", restart);
        Assert.Contains("Label: Deutsch", restart);
        Assert.Empty(PlayerManager.instance.saveGameInfo.vocabOriginal);

        // Quit also goes through the confirmation dialog before Host.Quit is set.
        game.Do("press German", "wait 0.5", "key Escape", "wait 1", "press Quit", "wait 1", "press Yes");
        Assert.True(game.Host.Quit);
    }
}
