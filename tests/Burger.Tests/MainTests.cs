/*
 * Checks the Main scene's manual pages, the effects of each mode, the time limit that ends in the
 * Result scene, and the FPS readout. Each test loads Main through InMain, either with no mode or
 * with one already picked, and reads back scene objects and GameSystem values.
 */
using System;
using System.Linq;
using Burger.Main;
using Burger.Utils;
using UnityEngine;
using Xunit;

public class MainTests : Play
{
    [Fact]
    public void ManualTurnsThreePagesThenCloses()
    {
        InMain(null);
        var manual = Find("Manual").GetComponent<Animator>();
        var easy = Find("Modes/Easy").GetComponent<BoxCollider>();
        for (int page = 1; page <= 3; page++)
        {
            Press("Manual");
            // Each press moves the manual on one page, and the flag for that page is set on its
            // Animator.
            Assert.True(manual.GetBool("P" + page + "_idle_flag"));
        }
        // While the manual is open, the Easy mode button can't be gazed at, the score is hidden,
        // and the TapHere hint is gone.
        Assert.False(easy.enabled);
        Assert.False(Find("Score").GetComponent<MeshRenderer>().enabled);
        Assert.Null(Find("Manual/TapHere"));
        // A fourth press closes the manual, clearing the page flags and enabling the mode button
        // and score again.
        Press("Manual");
        Assert.False(manual.GetBool("P1_idle_flag") || manual.GetBool("P3_idle_flag"));
        Assert.True(easy.enabled);
        Assert.True(Find("Score").GetComponent<MeshRenderer>().enabled);
    }

    [Theory]
    [InlineData("Easy", 10, false, false)]
    [InlineData("Normal", 5, true, false)]
    [InlineData("Hard", 2, true, true)]
    public void ModeSetsIntervalBoxesMusicHandAndBuns(string mode, int span, bool box1, bool box2)
    {
        InMain(mode);
        // Easy, Normal and Hard are expected to space customers 10, 5 and 2 seconds apart, and to
        // add Box1 and Box2 as the mode gets harder.
        Assert.Equal(TimeSpan.FromSeconds(span), GameSystem.CustomerTimeSpan);
        Assert.Equal(box1, Find("Box1") != null);
        Assert.Equal(box2, Find("Box2") != null);
        Assert.True(Find("BGM1").GetComponent<AudioSource>().enabled);
        Assert.False(Find("BGM0").GetComponent<AudioSource>().enabled);
        Assert.NotNull(Find("Hand"));
        Assert.Equal(4, GameSystem.VansList.Count);
    }

    [Fact]
    public void ModeTakenAgainShowsItsOwnBoxes()
    {
        var game = InMain("Easy");
        GameSystem.GameMode = (int)GameMode.Normal;
        // Calling InitOrder again after switching the mode is enough to show that mode's boxes.
        game.InitOrder();
        Assert.NotNull(Find("Box1"));
        GameSystem.GameMode = (int)GameMode.Hard;
        game.InitOrder();
        Assert.NotNull(Find("Box2"));
    }

    [Fact]
    public void TimeLimitCountsDownChangesMusicAndEndsInResult()
    {
        var game = InMain(null);
        game.main_setting.m_LimitTime = 3;
        // Setting the music change at 2.9 of 3 seconds makes it fall before the countdown shows 2,
        // so BGM1 is expected to be off by TimeUp.
        game.main_setting.m_BgmChangeTime = 2.9f;
        Press("Easy");
        Until(() => Text("Time") == "2");
        Until(() => Find("TimeUp") != null);
        Assert.False(Find("BGM1").GetComponent<AudioSource>().enabled);
        Until(() => GameSystem.GameOverFlag);
        // At game over the hand is removed, and then the Result scene loads.
        Assert.Null(Find("Hand"));
        Until(() => Scene == "Result");
    }

    [Fact]
    public void FramesPerSecondAreShown()
    {
        InMain(null);
        Host.Run(0.7f);
        // The value shown in both the FPS text mesh and the UI text must lie between 5 and 200.
        Assert.InRange(float.Parse(Text("FPS")), 5, 200);
        Assert.InRange(float.Parse(Find("FPSText").GetComponent<UnityEngine.UI.Text>().text), 5, 200);
    }
}
