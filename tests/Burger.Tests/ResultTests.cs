/*
 * Seeds a saved Easy ranking and a finished game's score and maximum combo, loads the Result
 * scene, and checks the labels shown and the ranking saved when Back is pressed.
 */
using Burger.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ResultTests : Play
{
    static void Result(string saved, int score, int maxCombo)
    {
        if (saved != null) PlayerPrefs.SetString("EasyScore", saved);
        GameSystem.GameMode = (int)GameMode.Easy;
        GameSystem.Score = score;
        GameSystem.MaxCombo = maxCombo;
        SceneManager.LoadScene("Result");
        Host.Run(0.1f);
    }

    static string Label(string name) => Find("GameController/" + name).GetComponent<UnityEngine.UI.Text>().text;

    [Theory]
    [InlineData(null, "1,350")]
    [InlineData("2000,100", "2,000")]
    public void ResultShowsScoreComboBonusTotalAndBest(string saved, string best)
    {
        // With a 1,200 score and a 15 combo, the combo bonus is expected to be 150 and the total
        // 1,350. The best score is the saved first entry when that is higher, and otherwise the
        // new total.
        Result(saved, 1200, 15);
        Assert.Equal("1,200", Label("Score"));
        Assert.Equal("15", Label("MaxCombo"));
        Assert.Equal("150", Label("ComboBonus"));
        Assert.Equal("1,350", Label("TotalScore"));
        Assert.Equal(best, Label("HighScore"));
    }

    [Theory]
    [InlineData(null, 400, "400,0,0,0,0,0,0,0,0,0")]
    [InlineData("500,400,300,200,100,90,80,70,60,50", 400, "500,400,400,300,200,100,90,80,70,60")]
    [InlineData("500,400,300,200,100,90,80,70,60,50", 40, "500,400,300,200,100,90,80,70,60,50")]
    public void BackSavesTheTopTenRankingAndLoadsTitle(string saved, int score, string ranking)
    {
        Result(saved, score, 0);
        Press("Back");
        Until(() => Scene == "Title");
        Assert.Equal(ranking, PlayerPrefs.GetString("EasyScore"));
    }
}
