/*
 * Start-up tests: the first launch writes the save file to the test's data folder, and settings
 * survive a second Start. Both Start calls in a test share that folder, so the second one loads
 * what the first one wrote.
 */
using System.IO;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstStartShowsTheCoverAndWritesTheSave()
    {
        Start(isNew: true);
        Scene.Wait(3);

        var text = Out.ToString();
        Assert.Contains("[music] V3_CoverBG", text);
        Assert.Contains("[text] Canvas/CoverPanel/SafePanel/Title: Privacy", text);
        Assert.True(Scene.Cover.SafePanel.activeSelf);
        var save = File.ReadAllText(Path.Combine(Data, "GameData.json"));
        // Character 0 is opened at start, 24 is the welcome gift.
        Assert.Contains("\"RolerConfig\": \"1" + new string('0', 23) + "1000000\"", save);
        Assert.Contains("\"isFirst\": true", save);
    }

    [Fact]
    public void SettingsAreKeptAcrossARestart()
    {
        Start(isNew: true);
        // Accepting and turning the sound off are both written to the save.
        Do("click Click_Accept", "click Click_SoundButton");
        Assert.False(Param.isSound);

        // isNew skips forcing the flags, so isAccept can only be true here because it was loaded
        // from the save.
        Start(isNew: true);
        Assert.True(Param.isAccept);
        Assert.False(Param.isSound);
        Assert.False(Scene.Cover.SafePanel.activeSelf);
    }
}
