/*
 * Drives the kitchen of the Main scene through gaze and tap, mostly with no customers, and checks
 * the resulting game state. Each test loads Main through InMain, which shortens grill and burn
 * spans to one second, then works the boxes, grill, plates and bun pieces with Press and Put.
 * Burgers are stacked on plate 0 unless a test names another plate, and GameSystem's shared lists
 * and counts are read back after each step. Recipe codes come from the Build helper, which stacks
 * a recipe's pieces bottom to top and then presses the top bun.
 */
using System.Linq;
using Burger.Main;
using Burger.Utils;
using UnityEngine;
using Xunit;

public class KitchenTests : Play
{
    static VRRecipeController Bun(int vans = 0) => GameSystem.VansList[vans].Hamburger.GetComponent<VRRecipeController>();
    /// <summary>
    /// Returns the four ingredient counts of a bun in the fixed order meat, cheese, tomato,
    /// lettuce, so expectations can be written as one array.
    /// </summary>
    static int[] Counts(VRRecipeController r) => new[] { r.GetMeatCount(), r.GetCheeseCount(), r.GetTomatoCount(), r.GetLettuceCount() };

    [Fact]
    public void MeatBoxGrillsPattiesUpToTwelveAndReusesFreedSlots()
    {
        InMain(customers: 0);
        Press("MeatBox");
        Assert.NotNull(Find("GrillParticle"));
        Assert.NotNull(Find("Meats/Meat0"));
        // With GrillSpan and BurnSpan set to 1 by InMain, the raw patty turns grilled and then
        // burnt within about two seconds, well inside Until's five-second limit.
        Until(() => Find("Meats/GrillMeat0") != null);
        Assert.Null(Find("Meats/Meat0"));
        Until(() => Find("Meats/BurntMeat0") != null);
        // The gaze still rests on MeatBox, so the first press plus these twelve taps ask for
        // thirteen patties, yet the list and count both stop at twelve.
        for (int i = 0; i < 12; i++) Program.Tap();
        Assert.Equal(12, GameSystem.MeatList.Count);
        Assert.Equal(12, GameSystem.MeatCount);
        Press("Meats/BurntMeat0");
        // Pressing a burnt patty sets that slot's status to 3 without removing it from MeatList.
        Assert.Equal(3, GameSystem.MeatList[0].Status);
        // Another patty now reuses slot 0 rather than growing the list past twelve, which shows
        // that a freed slot is refilled first.
        Press("MeatBox");
        Assert.Equal(12, GameSystem.MeatList.Count);
        Assert.Equal((int)MeatStatus.Fresh, GameSystem.MeatList[0].Status);
        Assert.NotNull(Find("Meats/Meat0"));
    }

    [Fact]
    public void BurntPattyIsThrownAwayGrilledGoesToHandAndSmokeStops()
    {
        InMain(customers: 0);
        Press("MeatBox");
        Until(() => Find("Meats/BurntMeat0") != null);
        Press("MeatBox");
        Until(() => Find("Meats/GrillMeat1") != null);
        Press("Meats/BurntMeat0");
        Assert.Null(GameSystem.Item);
        // Smoke stays on here because patty 1 is still on the grill.
        Assert.NotNull(Find("GrillParticle"));
        Press("Meats/GrillMeat1");
        Until(() => GameSystem.Item != null);
        Assert.Equal("itemMeat", GameSystem.Item.name);
        Assert.NotNull(Find("Hand/itemMeat"));
        Assert.Equal(0, GameSystem.MeatCount);
        // The smoke only stops once no patty is left, which the zero MeatCount shows.
        Assert.Null(Find("GrillParticle"));
        Assert.Null(Find("Meats/GrillMeat1"));
    }

    [Fact]
    public void BoxesPutOneItemInTheHandAfterAModeIsChosen()
    {
        // A null mode leaves the mode choice open, so the first CheeseBox press below must put
        // nothing in the hand.
        InMain(null);
        Press("CheeseBox");
        Host.Run(0.2f);
        Assert.Null(GameSystem.Item);
        Press("Easy");
        Host.Run(0.4f);
        Press("CheeseBox");
        Until(() => Find("Hand/itemCheese") != null);
        Press("LettuceBox");
        Until(() => Find("Hand/itemLettuce") != null);
        // The hand holds one item at a time, so the lettuce replaces the cheese.
        Assert.Null(Find("Hand/itemCheese"));
        Assert.Equal("itemLettuce", GameSystem.Item.name);
    }

    [Fact]
    public void DustBoxEmptiesTheHandAndTakesTheManualSheet()
    {
        InMain(customers: 0);
        Press("TomatoBox");
        Until(() => GameSystem.Item != null);
        Press("DustBox");
        Assert.Null(GameSystem.Item);
        Assert.Null(Find("Hand/itemTomato"));
        // Besides emptying the hand, pressing DustBox also removes the Description sheet.
        Assert.Null(Find("Description"));
    }

    [Fact]
    public void EmptyHandTakesTheTopPieceBackAndItGoesOnTopAgain()
    {
        InMain(customers: 0);
        Put("Meat");
        Put("Cheese");
        // The hand is empty after the cheese was placed, so this press takes the top piece, the
        // cheese, back into the hand and leaves one patty.
        Press("Vans0/VansBottom");
        Host.Run(0.2f);
        Assert.Equal("itemCheese", GameSystem.Item.name);
        Assert.Equal(new[] { 1, 0, 0, 0 }, Counts(Bun()));
        // Clearing the hand lets the next press take the patty as well, so the re-stack starts
        // from a bare bun.
        GameSystem.Item = null;
        Press("Vans0/VansBottom");
        Host.Run(0.2f);
        Put("Meat");
        Put("Cheese");
        var vans = GameSystem.VansList[0];
        Assert.True(vans.Cheese1.activeSelf && vans.Meat1.activeSelf);
        // The restacked patty again sits exactly 0.5 above the bottom bun, with the cheese above
        // it.
        Assert.Equal(Find("Vans0/VansBottom").transform.position.y + 0.5f, vans.Meat1.transform.position.y);
        Assert.True(vans.Cheese1.transform.position.y > vans.Meat1.transform.position.y);
    }

    [Theory]
    [InlineData("Cheese", 0, 0, 0, 0)]
    [InlineData("Meat Cheese Tomato Lettuce", 1, 1, 1, 1)]
    [InlineData("Meat Meat Cheese", 2, 0, 0, 0)]
    [InlineData("Meat Cheese Meat Cheese Cheese", 2, 2, 0, 0)]
    [InlineData("Meat Meat Meat", 2, 0, 0, 0)]
    [InlineData("Meat Tomato Cheese Tomato", 1, 1, 1, 0)]
    [InlineData("Meat Lettuce Lettuce Meat", 2, 0, 0, 1)]
    public void StackingRules(string items, int meat, int cheese, int tomato, int lettuce)
    {
        InMain(customers: 0);
        foreach (var item in items.Split(' ')) Put(item);
        // The cases show the rules: cheese can't go first, there are at most two patties and two
        // cheeses, and tomato and lettuce count once each, while a patty is still accepted after
        // lettuce.
        Assert.Equal(new[] { meat, cheese, tomato, lettuce }, Counts(Bun()));
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)] [InlineData(2)] [InlineData(3)] [InlineData(4)]
    [InlineData(5)] [InlineData(6)] [InlineData(7)] [InlineData(8)]
    [InlineData(9)] [InlineData(10)] [InlineData(11)] [InlineData(12)]
    [InlineData(13)] [InlineData(14)] [InlineData(15)] [InlineData(16)]
    public void TopBunClosesTheSixteenRecipes(int code)
    {
        InMain(customers: 0);
        // Code 0 is an unlisted stack with tomato below cheese, so the top bun stays loose and no
        // DressVansTop appears.
        if (code == 0) { Put("Meat"); Put("Meat"); Put("Tomato"); Put("Cheese"); Press("Vans0/VansTop"); }
        else Build(code);
        Assert.Equal(code, GameSystem.VansList[0].Status);
        Assert.Equal(code == 0, Find("Vans0/VansTop") != null);
        Assert.Equal(code != 0, Find("Vans0/DressVansTop") != null);
    }

    [Fact]
    public void ToasterPutsBunsOnThePlatesAndAFreshOneAfterAThrowAway()
    {
        InMain(customers: 0);
        for (int i = 0; i < 4; i++)
        {
            // All four buns start on the four toaster plates with status 0, and VansCount is 4.
            Assert.Equal(Find("Toaster/Plate" + i).transform.position, Find("Vans" + i).transform.position);
            Assert.Equal(0, GameSystem.VansList[i].Status);
        }
        Assert.Equal(4, GameSystem.VansCount);
        Build(Const.FRESH);
        // Pressing the bottom of a closed burger throws it away. The plate then gets a fresh,
        // empty bun with its loose top, VansCount stays 4, and no score is added.
        Press("Vans0/VansBottom");
        Until(() => GameSystem.VansList[0].Status == 0);
        Assert.Equal(4, GameSystem.VansCount);
        Assert.Equal(0, GameSystem.Score);
        Assert.Equal(Find("Toaster/Plate0").transform.position, Find("Vans0").transform.position);
        Assert.NotNull(Find("Vans0/VansTop"));
        Assert.Null(Find("Vans0/Tomato"));
        Assert.Equal(new[] { 0, 0, 0, 0 }, Counts(Bun()));
    }

    [Fact]
    public void ScoreCountsFirstAndFurtherPattiesCheeseAndTomatoAndLettuceOnce()
    {
        var game = InMain(customers: 0);
        Build(Const.FRESH_D_C, 0);
        Build(Const.BURGER, 1);
        // The closed recipe on plate 0 is expected to score 50 + 30 + 20 × 2 + 30 + 30 = 180,
        // while the one on plate 1 scores only 50.
        Assert.Equal(50 + 30 + 20 * 2 + 30 + 30, game.CalScore(GameSystem.VansList[0]));
        Assert.Equal(50, game.CalScore(GameSystem.VansList[1]));
    }
}
