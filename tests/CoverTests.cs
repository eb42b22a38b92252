/*
 * Tests for the cover screen. Each test builds a fresh scene with Start, works the buttons through
 * Do commands, then checks the scene objects, the game params and the console output that GameTest
 * captures. Calling loadData before an assertion re-reads the data folder, so a test that does so
 * checks what was written there, not only what is held in memory.
 */
using UnityEngine;
using Xunit;

public class CoverTests : GameTest
{
    [Fact]
    public void QualityRebuildsTheSeaAndIsSaved()
    {
        Start();
        // Quality starts at 1, so the later value of 3 can only come from the ChangeQuality click.
        Param.GraphicQuality = 1;
        Do("click Click_SetupButton", "click ChangeQuality 3");

        // The sea gets WavesPerQuality children for each quality step, so quality 3 gives three
        // times WavesPerQuality.
        Assert.Equal(3 * BGManager.get.WavesPerQuality, Scene.Game.Sea.transform.childCount);
        GameDataManager.Instance.loadData();
        Assert.Equal(3, Param.GraphicQuality);
        Assert.Contains("Quality: High", Out.ToString());
    }

    [Fact]
    public void MusicButtonTurnsTheMusicOffAndOn()
    {
        Start();
        Do("click Click_MusicButton");
        Assert.False(Param.isMusic);
        // The second click turns the music back on; it is checked after the reload, so the on
        // state must have been written too.
        Do("click Click_MusicButton");
        GameDataManager.Instance.loadData();
        Assert.True(Param.isMusic);
    }

    [Fact]
    public void MapButtonsStartTheirScenes()
    {
        Start();
        PlayLevel(1);
        Assert.Equal(0, Param.curSenceIndex);
        // ButtonView's children are named by scene slot: the subway is "1", and locked.
        Assert.Contains("ButtonView/1/Title: Snowy Subway", Out.ToString());
        Assert.Contains("ButtonView/1/Tip: Unlock with candy", Out.ToString());
        Assert.DoesNotContain("ButtonView/0/Tip", Out.ToString());
        Assert.Contains("[music] BGM_Hallow_Intro", Out.ToString());

        // A second Start builds a new scene, so nothing from the first visit to the map carries
        // over.
        Start();
        Param.curSuger = 200;
        // The first tap buys the subway, the second plays it.
        Do("click Click_Play", "wait 1", "click Click_Level 0", "wait 1");
        // All 200 candies are spent, so the purchase costs exactly 200.
        Assert.Equal(0, Param.curSuger);
        PlayLevel(0);
        Assert.Equal(1, Param.curSenceIndex);
        Assert.Contains("[music] V2_FM", Out.ToString());
        Assert.True(Scene.Game.Snow.activeSelf);
    }

    [Fact]
    public void TheGiftOpensThreeSecondsAfterTheTap()
    {
        Start();
        Scene.Wait(4);
        // The gift tap comes four seconds after the cover opens; the wait stops just short of
        // three seconds after it.
        Do("click Click_CloseGift", "wait 1", "click Click_Gift", "wait 2.9");
        // The candy count is already between 80 and 200 at 2.9 s, but the panel is still hidden.
        Assert.InRange(Param.curSuger, 80, 200);
        Assert.False(Scene.Cover.GiftPanel.activeSelf);
        // 0.2 s more brings the total to 3.1 s, bracketing the three-second opening.
        Scene.Wait(0.2f);
        Assert.True(Scene.Cover.GiftPanel.activeSelf);
    }

    [Fact]
    public void TheFriendsUnlockCountsTheUnlockedCharacters()
    {
        Start();
        // This config is 31 characters: 17 unlocked ('1') and then 14 locked, so slot 22 is still
        // refused.
        Param.RolerConfig = new string('1', 17) + new string('0', 14);
        Do("click Click_RolerButton", "wait 1", "click Click_RolerByView 22");
        Assert.Equal('0', Param.RolerConfig[22]);

        // With 18 unlocked characters, the same click on slot 22 opens it.
        Param.RolerConfig = new string('1', 18) + new string('0', 13);
        Do("click Click_RolerByView 22");
        Assert.Equal('1', Param.RolerConfig[22]);
    }
}
