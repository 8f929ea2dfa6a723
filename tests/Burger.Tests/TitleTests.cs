/*
 * Checks the Title scene's ranking panel, which reads each mode's saved best score, and the Start
 * button, which fades the camera before loading Main.
 */
using Burger.Utils;
using UnityEngine;
using VRStandardAssets.Utils;
using Xunit;

public class TitleTests : Play
{
    [Fact]
    public void RankingShowsEachModesBestSavedScore()
    {
        PlayerPrefs.SetString("EasyScore", "500,300,100");
        PlayerPrefs.SetString("NormalScore", "1234,0");
        Host.Start("Title");
        Press("RankingButton");
        Host.Run(0);
        Assert.Equal("500", Text("Ranking/EasyScore"));
        Assert.Equal("1,234", Text("Ranking/NormalScore"));
        // Only the first saved entry counts, it is shown with thousands separators, and a mode
        // with no saved ranking shows 0.
        Assert.Equal("0", Text("Ranking/HardScore"));
    }

    [Fact]
    public void RankingPanelOpensAndCloses()
    {
        Host.Run(0);
        Assert.Null(Find("Ranking"));
        Press("RankingButton");
        Assert.NotNull(Find("Ranking"));
        // Opening the ranking hides the menu, and BackButton reverses both.
        Assert.Null(Find("Menu"));
        Press("BackButton");
        Assert.Null(Find("Ranking"));
        Assert.NotNull(Find("Menu"));
    }

    [Fact]
    public void StartFadesOutThenLoadsMain()
    {
        Host.Run(0);
        Press("Start");
        Assert.True(Camera.main.GetComponent<VRCameraFade>().IsFading);
        // The fade is still running right after the press, so the scene stays Title until the fade
        // completes.
        Assert.Equal("Title", Scene);
        Until(() => Scene == "Main");
    }
}
