using Xunit;

public class LanguageTests
{
    [Fact]
    public void ChoosingGermanStartsPlay()
    {
        using var game = new GameRun();
        string menu = game.Do("wait 2", "look", "hover German");
        Assert.Contains("Label: Deutsch", menu);
        Assert.Contains("German currently has 17 translated sentences and text to speech pronunciation help.", menu);
        string play = game.Do("press German");
        Assert.Contains("[analytics] Language: german", play);
        Assert.Contains("Pause Label: Menu", play);
        Assert.False(ChooseLanguageSceneBehaviour.instance.canvas.activeSelf);
    }
}
