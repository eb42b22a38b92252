/*
 * Play tests for the tutorial, falls, the results screen, the trumpet, power bar and bell items,
 * the collapse of the path, revives and traps. Before jumping, tests use Lay to rewrite the w
 * value of cubes in MapV4Data, which sets what each landing meets. They then read CurIndex, the
 * cube w values and the game flags. Map.FlyCount is read rather than hard-coded, so the expected
 * landing index follows it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunTests : GameTest
{
    /// <summary>
    /// This is the text of the tip panel's Start_Text label, which carries the tutorial prompts and
    /// the countdown.
    /// </summary>
    private string Tip => Scene.Game.TipPanel.transform.Find("Start_Text").GetComponent<Text>().text;

    [Fact]
    public void TheFirstRunTeachesTheJumpsAndCountsDown()
    {
        Start(isNew: true);
        Do("click Click_Accept");
        PlayLevel(1);
        // A wrong key during the intro or a step is swallowed.
        Do("key a", "wait 5.5", "key d");
        Assert.Equal(0, Map.CurIndex);
        Assert.Equal("Jump left", Tip);

        // Of these four keys, only two move the character on, which ends the sequence on cube 2.
        Do("key a", "wait 0.5", "key d", "wait 0.5", "key s", "wait 0.5", "key d", "wait 0.5");
        Assert.Equal(2, Map.CurIndex);
        // After the last tutorial jump the countdown runs: "Ready", then "GO!" two seconds later,
        // then an empty tip two seconds after that.
        Do("key a", "wait 6.2");
        Assert.Equal(3, Map.CurIndex);
        Assert.Equal("Ready", Tip);
        Do("wait 2");
        Assert.Equal("GO!", Tip);
        Do("wait 2");
        Assert.Equal("", Tip);

        // The first jump after the tutorial starts the run: the path falls away from behind.
        Jump();
        Assert.Equal(0, Scene.Game.inGuid);
        Assert.Equal(4, Map.CurIndex);
        Do("wait 1.5");
        // A w value of 1 marks a cube that has fallen.
        Assert.Equal(1, Map.MapV4Data[0].w);
        Assert.False(Param.isChangedJoystickType);
    }

    [Fact]
    public void AFallEndsTheRunOnTheResultsScreen()
    {
        Start();
        PlayLevel(1);
        // Back from the first cube stays on it.
        Do("key s", "wait 0.5");
        Assert.Equal(0, Map.CurIndex);
        // Cubes 1 to 3 become type 3; landing turns a cube back to 0, as the next check shows.
        Lay(1, 3, 3);
        Jump();
        Assert.Equal(0, Map.MapV4Data[1].w);
        Jump();
        Jump();
        // The shadow of a character in plain sight is seen.
        Assert.True(Scene.Game.Shadow.GetComponent<MeshRenderer>().material.color.a > 0);
        // Jumping the wrong way misses the path and ends the run.
        Jump(right: false);
        Do("wait 2");

        Assert.True(Scene.Over.gameObject.activeSelf);
        // Three landings on the type-3 cubes leave a distance of 3 and 3 candies.
        Assert.Equal(3, Param.curDis);
        Assert.Equal(3, Param.curSuger);
        Assert.Contains("[text] Canvas/OverPanel/DisText: 3", Out.ToString());
        // The bests are read back from the saved data after the reload.
        GameDataManager.Instance.loadData();
        Assert.Equal(3, Param.maxDis);
        Assert.Equal(3, Param.maxSuger);
    }

    /// <summary>
    /// This ends a run at once: a wrong-way jump from the first cube, then a two-second wait for
    /// the results screen.
    /// </summary>
    private void EndRun()
    {
        PlayLevel(1);
        Jump(right: false);
        Do("wait 2");
        Assert.True(Scene.Over.gameObject.activeSelf);
    }

    [Fact]
    public void TheResultsButtonsLeadToANewRunTheCoverAndTheSelect()
    {
        Start();
        EndRun();
        Do("click Click_Restart", "wait 1");
        Assert.False(Scene.Over.gameObject.activeSelf);
        // CurState is 1 while a run is going; the cover gives 0 and the select screen gives 3.
        Assert.Equal(1, Scene.Game.CurState);
        Assert.True(Scene.Game.IsStart);

        Jump(right: false);
        Do("wait 2", "click Click_Cover", "wait 4");
        Assert.Equal(0, Scene.Game.CurState);
        Assert.True(Scene.Cover.gameObject.activeSelf);

        Start();
        EndRun();
        Do("click Click_Select", "wait 1");
        Assert.Equal(3, Scene.Game.CurState);
        Assert.True(Scene.Cover.SelectPanel.activeSelf);
    }

    [Fact]
    public void TheTrumpetFliesOverTwentyCubesToAStandingOne()
    {
        Start();
        PlayLevel(1);
        // Cube 1 becomes type 4, the item cube, so the first jump picks up the trumpet.
        Lay(1, 1, 4);
        Jump();
        // The item's tip pauses the game until it is closed.
        Do("wait 0.8", "click CloseSPItemTip", "wait 3");

        Assert.False(Scene.Game.IsFly);
        Assert.Equal(1 + Map.FlyCount, Map.CurIndex);
        // A distance of 21 means cube 1 plus a 20-cube flight.
        Assert.Equal(21, Param.curDis);
        Vector4 cube = Map.MapV4Data[Map.CurIndex];
        Assert.Equal(0, cube.w);
        // The character must stand on the landing cube to within one decimal place in x and z.
        Assert.Equal(cube.x, Scene.Game.RolerContent.transform.position.x, 1);
        Assert.Equal(cube.z, Scene.Game.RolerContent.transform.position.z, 1);
    }

    [Fact]
    public void AFullPowerBarLaunchesAFlight()
    {
        Start();
        PlayLevel(1);
        var power = Scene.Game.PowerBanner.GetComponent<Image>();
        int jumps = 0;
        int from = 0;
        while (!Scene.Game.IsFly && jumps < 60)
        {
            // The next cube is always made a plain one, so every jump lands safely and only plain
            // jumps fill the bar.
            Lay(Map.CurIndex + 1, Map.CurIndex + 1, 0);
            // With no wait, the loop checks IsFly right after the jump that fills the bar; that
            // landing index is kept in from.
            Jump(wait: 0);
            from = Map.CurIndex;
            jumps++;
            Assert.True(power.fillAmount > 0);
            Do("wait 0.5");
        }
        // 43 plain jumps fill the bar; the limit of 60 stops the loop if the bar never fills.
        Assert.Equal(43, jumps);
        Do("wait 3");
        Assert.False(Scene.Game.IsFly);
        Assert.Equal(from + Map.FlyCount, Map.CurIndex);
    }

    [Fact]
    public void ThePathFallsAwayFromBehindAndTakesThePlayer()
    {
        Start();
        PlayLevel(1);
        Jump();
        Do("wait 1.2");
        Assert.Equal(1, Map.MapV4Data[0].w);
        Assert.True(Scene.Game.IsStart);
        Do("wait 4");
        // Four seconds later the collapse reaches cube 1, under the player, and the results screen
        // shows.
        Assert.Equal(1, Map.MapV4Data[1].w);
        Assert.True(Scene.Over.gameObject.activeSelf);
    }

    [Fact]
    public void TheFirstFallIsRevivedOnAStandingCubeAheadOfTheCollapse()
    {
        Start();
        PlayLevel(1);
        // isFirst is set after the level starts, so this fall offers the free revive.
        Param.isFirst = true;
        Jump();
        Jump(right: false);
        Do("wait 1.5");
        Assert.True(Scene.Game.RelivePanel.activeSelf);

        Do("click FreeRelife", "wait 3");
        // The revive puts the player FlyCount cubes ahead of cube 1, clear of the collapse.
        Assert.Equal(1 + Map.FlyCount, Map.CurIndex);
        Do("wait 5");
        Assert.True(Scene.Game.IsStart);
        Assert.Equal(0, Map.MapV4Data[Map.CurIndex].w);
    }

    [Fact]
    public void TrapsKnockBackOneOrTwoCubes()
    {
        Start();
        PlayLevel(1);
        // The collapse is slowed so that it stays behind.
        Map.DropSpeed = 0.1f;
        // Cubes 1 to 5 are plain, with a type-2 trap on cube 3.
        Lay(1, 5, 0);
        Lay(3, 3, 2);
        Jump();
        Jump();
        Jump();
        Do("wait 1");
        // The third jump lands on the trap, which knocks the player back one cube, from 3 to 2.
        Assert.Equal(2, Map.CurIndex);
        Assert.Equal(0, Map.MapV4Data[2].w);
        // The trap has sprung and is spent: the next jump lands on its cube.
        Jump();
        Assert.Equal(3, Map.CurIndex);
        Assert.Equal(0, Map.MapV4Data[3].w);

        // A type-2.5 trap knocks back two cubes: the jump to 4 ends on 2.
        Lay(4, 4, 2.5f);
        Jump();
        Do("wait 1");
        Assert.Equal(2, Map.CurIndex);
        Assert.True(Scene.Game.IsStart);
    }

    [Fact]
    public void TheBellHoldsTheCollapseUntilSantaHasGone()
    {
        Start();
        // With this scene config, map button 0 plays without being bought first.
        Param.SceneConfig = "110";
        PlayLevel(0);
        Lay(1, 1, 4);
        Jump();
        Do("wait 0.8", "click CloseSPItemTip", "wait 1");
        Assert.True(Scene.Game.IsBell);
        Do("wait 5");
        // Five seconds in, the bell still holds the first cube up.
        Assert.Equal(0, Map.MapV4Data[0].w);

        Do("wait 5");
        Assert.False(Scene.Game.IsBell);
        // After ten seconds the bell is over and cube 0 has fallen.
        Assert.Equal(1, Map.MapV4Data[0].w);
    }

    [Fact]
    public void TheSeaCoastRevivesByADropOnTheCubeThePlayerFellFrom()
    {
        Start();
        Param.SceneConfig = "101";
        PlayLevel(2);
        Param.isFirst = true;
        Lay(1, 2, 0);
        Jump();
        Jump();
        // Six seconds on cube 2 let the collapse take that cube, w 1, with the player on it.
        Do("wait 6");
        Assert.Equal(1, Map.MapV4Data[2].w);
        Assert.True(Scene.Game.RelivePanel.activeSelf);

        Do("click FreeRelife", "wait 1");
        Assert.Equal(2, Map.CurIndex);
        Assert.Equal(0, Map.MapV4Data[2].w);
        // The revive drops the player back onto cube 2, which stands again, at a height of 0.
        Assert.Equal(0, Scene.Game.RolerContent.transform.position.y, 1);
        Do("wait 3");
        Assert.True(Scene.Game.IsStart);
    }
}
