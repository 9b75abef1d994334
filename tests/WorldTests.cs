// Walking and the camera, words from objects, the script toggle, the
// dictionary and the bridges.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Covers walking and the following camera, learning words by clicking scene objects, the Russian
/// script toggle, the dictionary menu and the bridges that open after enough learnt words. A click
/// command takes either an object name or two numbers that act as a ground x and z, as the position
/// checks show: click 10 5 ends with the player at (10, 0, 5). Each test starts from Playing, which
/// chooses the language before anything else happens.
/// </summary>
public class WorldTests
{
    static GameRun Playing(string language = "German")
    {
        var game = new GameRun();
        game.Do("wait 2", "press " + language, "wait 0.5");
        return game;
    }

    [Fact]
    public void WalkingWithTheCamera()
    {
        using var game = Playing();
        Transform player = PlayerMovement.instance.transform, camera = CameraBehaviour.instance.transform;
        // A ground click plays walkClick and starts looping footsteps, which stop once the player
        // arrives.
        string walk = game.Do("click 10 5");
        Assert.Contains("[sound] walkClick", walk);
        Assert.Contains("[sound] footsteps (loop)", walk);
        Assert.Contains("[sound] footsteps stopped", game.Do("wait 4"));
        Assert.Equal(new Vector3(10, 0, 5), player.position);
        // At rest the camera sits within 1 unit of the player's offset point.
        Assert.True(Vector3.Distance(camera.position, player.TransformPoint(CameraBehaviour.instance.offsetPosition)) < 1);

        float x = camera.position.x;
        // Dragging moves the camera more than 1 unit to the right, but it stays within 10.5 units
        // of the offset point.
        game.Do("drag 1000 0");
        Assert.True(camera.position.x > x + 1);
        Assert.True(Vector3.Distance(camera.position, player.TransformPoint(CameraBehaviour.instance.offsetPosition)) < 10.5f);

        // The camera offset depends on where the player stands: at (-20, 20) it is (0, 15, -6),
        // and back at (0, 0) it returns to (0, 10, -10).
        game.Do("click -20 20", "wait 6");
        Assert.Equal(new Vector3(0, 15, -6), CameraBehaviour.instance.offsetPosition);
        game.Do("click 0 0", "wait 6");
        Assert.Equal(new Vector3(0, 10, -10), CameraBehaviour.instance.offsetPosition);
    }

    [Fact]
    public void LearningAWordFromAnObject()
    {
        using var game = Playing();
        // The first click on an object shows its German word, an English fanfare and the success
        // sound, speaks the word with de-de and stores the English word.
        string first = game.Do("click tree");
        Assert.Contains("Word: Baum", first);
        Assert.Contains("Fanfare: You learnt the word for tree", first);
        Assert.Contains("[sound] success", first);
        Assert.Contains("[page] Speak(\"Baum\", \"de-de\")", first);
        Assert.Equal(new Vector3(1, 1, 1), PopUpObject.instance.transform.localScale);
        Assert.Contains("tree", PlayerManager.instance.saveGameInfo.vocabOriginal);

        // A second click closes the pop-up, whose scale drops to zero.
        Assert.DoesNotContain("Word: Baum", game.Do("click tree", "wait 1", "look"));
        Assert.Equal(Vector3.zero, PopUpObject.instance.transform.localScale);
        // A third click reopens the known word with only the click sound, no success and an empty
        // fanfare.
        string again = game.Do("click tree");
        Assert.Contains("[sound] click", again);
        Assert.DoesNotContain("success", again);
        Assert.Equal("", GameRun.Find<TMPro.TextMeshProUGUI>("Fanfare").text);

        game.Do("click tree", "wait 1");
        // The statue teaches nothing: no speech is played, the player stays free to move and tree
        // remains the only learnt word.
        string nothing = game.Do("hover statue", "click statue");
        Assert.DoesNotContain("[page]", nothing);
        Assert.True(PlayerMovement.instance.canMove);
        Assert.False(PlayerMovement.instance.showingPopUp);
        Assert.Equal(Vector3.zero, PopUpObject.instance.transform.localScale);
        Assert.Single(PlayerManager.instance.saveGameInfo.vocabOriginal);
    }

    [Fact]
    public void ScriptToggleSwitchesRussianPopUps()
    {
        using var game = Playing("Russian");
        // Russian pop-ups start in transliteration. Script Toggle switches the open word to
        // Cyrillic and sets showNativeScript.
        Assert.Contains("Word: derevo", game.Do("click tree"));
        Assert.Contains("Word: дерево", game.Do("press Script Toggle"));
        Assert.True(PlayerManager.instance.saveGameInfo.showNativeScript);
        // A word opened while the toggle is on is shown in Cyrillic straight away.
        Assert.Contains("Word: забор", game.Do("click tree", "wait 1", "click fence"));
        Assert.Contains("Word: zabor", game.Do("press Script Toggle"));
        Assert.False(PlayerManager.instance.saveGameInfo.showNativeScript);
        Assert.Contains("Script Label: БГД", game.All);
    }

    [Fact]
    public void DictionaryListsLearntWords()
    {
        using var game = Playing("Russian");
        // Each object is clicked twice, first to learn the word and then to close the pop-up.
        game.Do("click tree", "click tree", "wait 1", "click fence", "click fence", "wait 1");
        string open = game.Do("press Words", "wait 1");
        Assert.Contains("Entry(Clone): fence", open);
        Assert.Contains("Translation: zabor", open);
        // The pronunciation text carries two spaces before the Cyrillic word, and the count covers
        // both learnt words.
        Assert.Contains("Pronunciation:  забор", open);
        Assert.Contains("Word Count: 2", open);
        // Sound speaks a Cyrillic entry with ru-ru.
        Assert.Contains("[page] Speak(\"дерево\", \"ru-ru\")", game.Do("press Sound"));
        game.Do("key Escape", "wait 1");
        Assert.False(DictionaryMenuBehaviour.instance.dictionary.activeSelf);
        // After the dictionary has been closed with Escape, it is opened again and a ground click
        // closes it as well.
        game.Do("key Escape", "wait 1", "key Escape", "wait 1", "press Words", "wait 1", "click 5 5", "wait 1");
        Assert.False(DictionaryMenuBehaviour.instance.dictionary.activeSelf);
    }

    [Fact]
    public void BridgesWaitForFifteenWords()
    {
        using var game = Playing();
        Assert.Contains("Move Tutorial: Click on this character to talk to them", game.Do("click 0 60"));
        // The second bridge hint asks for 15 more words when none have been learnt yet.
        Assert.Contains("Move Tutorial: You need to learn 15 more words to fix the bridge", game.Do("wait 1", "click 0 140"));
        // Each of these 14 objects is clicked twice to learn it and close it, which leaves the
        // bridge one word short.
        foreach (string thing in new[] { "tree", "fence", "roof", "curtain", "flower", "book", "bread", "bottle", "glass", "bench", "door", "window", "car", "chair" })
        {
            game.Do("click " + thing, "click " + thing, "wait 0.5");
        }
        Assert.Contains("You need to learn 1 more word to fix the bridge", game.Do("click 0 140"));
        // The lamp is the 15th word, and it activates Fixed Bridge 1, which the player can then
        // cross to z 140.
        game.Do("wait 0.5", "click lamp", "click lamp", "wait 0.5");
        Assert.True(GameRun.Find<Transform>("Fixed Bridge 1").gameObject.activeSelf);
        game.Do("click 0 140", "wait 30");
        Assert.Equal(140, PlayerMovement.instance.transform.position.z, 1);

        // Adds 15 made-up words straight into the save and quits, then resumes from the same
        // preferences file. Every fixed bridge must be active after the reload.
        PlayerManager.instance.saveGameInfo.vocabOriginal.AddRange(Enumerable.Range(1, 15).Select(i => "word " + i));
        game.Do("quit");
        using var resumed = new GameRun(prefs: game.Prefs);
        resumed.Do("wait 1");
        Assert.True(GateProgressBehaviour.instance.fixedBridges.TrueForAll(bridge => bridge.activeSelf));
    }
}
