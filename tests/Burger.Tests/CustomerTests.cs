/*
 * Plays the main scene through the Play base class and checks the customer side of the game. A
 * customer arrives and orders onto a tray, and a second customer gets the next tray. The order
 * drawn for each customer type follows weighted odds. A timed-out order explodes and clears the
 * combo, and a served burger scores with or without the combo bonus. Tests tune customers by
 * changing the CustomerController on each customer entry of the order settings, then check trays,
 * texts and the shared GameSystem lists.
 */
using System.Linq;
using Burger.Main;
using Burger.Utils;
using UnityEngine;
using Xunit;

public class CustomerTests : Play
{
    /// <summary>
    /// Changes the CustomerController on every customer entry of the order settings, and each test
    /// calls it before Choose.
    /// </summary>
    static void Prefabs(GameController game, System.Action<CustomerController> set) =>
        game.order_settings.m_Customer.ForEach(c => set(c.GetComponent<CustomerController>()));

    /// <summary>50 the first patty, 30 each further one, 20 a cheese, 30 the tomato, 30 the lettuce.</summary>
    static int Points(int code) => 20 + Recipe(code).Sum(item => item == "Cheese" ? 20 : 30);

    [Fact]
    public void CustomerWalksUpOrdersAndTheTrayCountsDown()
    {
        var game = InMain();
        // Tray0 appearing marks the first order, and Single then also requires it to be the only
        // one.
        Until(() => Find("Trays/Tray0") != null);
        var order = GameSystem.OrderList.Single();
        Assert.Contains(order.OrderNo, new[] { Const.BURGER, Const.BURGER_C });
        Assert.Equal(game.getBurgerImage(order.OrderNo), Find("Trays/Tray0/Order").GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(Find("Customer/FemaleA0"), order.Customer);
        Until(() => Text("Trays/Tray0/TimeCount") == "47");
        // Exact == on positions works because the stub agent sets its position exactly on the
        // destination when it arrives.
        Until(() => order.Customer.transform.position == Find("WaitPoint/WaitPoint0").transform.position);
    }

    [Fact]
    public void NextCustomerTakesTheNextCashPointAndTray()
    {
        var game = InMain(null, 2);
        // Shortened spans let two orders arrive while the test waits for the count to reach 2.
        game.order_settings.m_EasyVisitSpan = 1;
        Prefabs(game, c => c.m_OrderTimeSpan = 1.5f);
        Choose("Easy");
        Until(() => GameSystem.OrderList.Count == 2, 6);
        Assert.Equal(new[] { "Tray0", "Tray1" }, GameSystem.OrderList.Select(o => o.Tray.name));
    }

    [Theory]
    [InlineData(0, new[] { 1, 2 }, new[] { 40f, 60 })]
    [InlineData(1, new[] { 1, 2 }, new[] { 60f, 40 })]
    [InlineData(2, new[] { 3, 4 }, new[] { 60f, 40 })]
    [InlineData(3, new[] { 5, 6, 7, 8 }, new[] { 30f, 30, 30, 10 })]
    [InlineData(4, new[] { 13, 14, 15, 16 }, new[] { 30f, 30, 20, 20 })]
    public void OrderOddsByCustomerType(int type, int[] orders, float[] percents)
    {
        // Finds the first seed in 0 to 999 whose first integer draw gives the wanted customer
        // type, leaving the stream positioned for the float roll on the next line.
        int seed = Enumerable.Range(0, 1000).First(s => { Random.InitState(s); return Random.Range(0, 5) == type; });
        float roll = Random.Range(0, 100f), sum = 0;
        // Picks the first order whose running percentage passes the roll. For example, type 4 with
        // a roll of 65 passes 30 and 60 but not 80, so the expected order is 15.
        int expected = orders.Where((o, i) => roll < (sum += percents[i])).First();
        InMain(null);
        // Reseeding just before Choose makes the game repeat the draws made above. So the test
        // expects the game's first two draws to be the customer type and then the order roll.
        Random.InitState(seed);
        Choose("Hard");
        Until(() => GameSystem.OrderList.Count > 0);
        Assert.Equal(type, GameSystem.OrderList[0].CustomerType);
        Assert.Equal(expected, GameSystem.OrderList[0].OrderNo);
    }

    [Fact]
    public void TimedOutOrderExplodesResetsTheComboAndTheCustomerGoesHome()
    {
        var game = InMain(null);
        Prefabs(game, c => c.m_Stress = 0.97f);
        Choose("Easy");
        Until(() => GameSystem.OrderList.Count > 0);
        var customer = GameSystem.OrderList[0].Customer;
        // The combo is set above zero so that the timeout's reset to 0 can be seen.
        GameSystem.Combo = 2;
        Until(() => Find("Trays/Tray0/Explosion") != null);
        Assert.True(customer.transform.FindChild("OkoEmo").GetComponent<SpriteRenderer>().enabled);
        Until(() => Find("Trays/Tray0") == null);
        Assert.Equal(0, GameSystem.Combo);
        Assert.Empty(GameSystem.OrderList);
        Until(() => !customer.activeSelf);
        Assert.DoesNotContain(customer, GameSystem.CustomerList);
    }

    [Fact]
    public void ServedBurgerScoresWithComboBonusAndTheHappyCustomerLeaves()
    {
        InMain();
        Until(() => GameSystem.OrderList.Count > 0);
        var order = GameSystem.OrderList[0];
        Build(order.OrderNo);
        Press("Vans0/VansBottom");
        Until(() => Find("ScoreCanvas(Clone)") != null);
        // The first serve scores the recipe's points plus a combo bonus of 10. For example, a
        // cheese and two other items give 20 + 30 + 30 + 20 + 10 = 110.
        int score = Points(order.OrderNo) + 10;
        Assert.Equal(score.ToString(), Text("ScoreCanvas(Clone)/combo/score"));
        Assert.Equal("1 Combo", Text("ScoreCanvas(Clone)/combo/combo"));
        Until(() => Text("Score") == score.ToString());
        Assert.Equal(1, GameSystem.MaxCombo);
        Assert.True(order.Customer.transform.FindChild("OnpuEmo").GetComponent<SpriteRenderer>().enabled);
        Until(() => GameSystem.VansList[0].Status == 0);
        Assert.Equal(4, GameSystem.VansCount);
        Assert.Empty(GameSystem.OrderList);
        Until(() => !order.Customer.activeSelf);
    }

    [Fact]
    public void ServingOutsideCoolTimeResetsTheComboWithoutBonus()
    {
        var game = InMain(null);
        // A cool line of 0 puts the serve outside the cool time.
        Prefabs(game, c => c.m_CoolLine = 0);
        Choose("Easy");
        Until(() => GameSystem.OrderList.Count > 0);
        int code = GameSystem.OrderList[0].OrderNo;
        // The combo of 3 must drop to 0 and the score must carry no bonus, which shows that the
        // serve broke the combo.
        GameSystem.Combo = 3;
        Build(code);
        Press("Vans0/VansBottom");
        Until(() => Text("Score") == Points(code).ToString());
        Assert.Equal(0, GameSystem.Combo);
    }
}
