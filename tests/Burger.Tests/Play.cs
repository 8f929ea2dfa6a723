using System;
using System.IO;
using System.Linq;
using Burger.Main;
using Burger.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the example at Title and plays by gaze and tap.</summary>
public abstract class Play : IDisposable
{
    static Play()
    {
        Environment.SetEnvironmentVariable("BURGER_PREFS", Path.Combine(Path.GetTempPath(), "burger-tests-prefs.json"));
        Environment.SetEnvironmentVariable("GARRAREX_HOST", "localhost:1");
        Scenes.Register();
    }

    protected Play()
    {
        PlayerPrefs.DeleteAll();
        Host.Errors.Clear();
        Host.Start("Title");
    }

    public void Dispose() => Assert.Empty(Host.Errors);

    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static string Scene => SceneManager.GetActiveScene().name;
    protected static string Text(string name) => Find(name)?.GetComponent<TextMesh>().text;

    /// <summary>Looks at the object, lets the gaze rest on it for a frame, taps, and runs a frame.</summary>
    protected static void Press(string name)
    {
        Program.Look(name);
        Host.Run(0);
        Program.Tap();
        Host.Run(0);
    }

    /// <summary>Runs frames until the condition holds, for at most the given seconds.</summary>
    protected static void Until(Func<bool> condition, float seconds = 5)
    {
        var end = DateTime.Now.AddSeconds(seconds);
        while (!condition() && DateTime.Now < end) Host.Run(0);
        Assert.True(condition());
    }

    /// <summary>Loads Main with short spans and fast customers, and picks the mode (0: none yet).</summary>
    protected static GameController InMain(string mode = "Easy", int customers = 10)
    {
        SceneManager.LoadScene("Main");
        Host.Run(0);
        var game = Find("GameController").GetComponent<GameController>();
        game.order_settings.m_MaxCustomerCount = customers;
        game.meat_settings.GrillSpan = game.meat_settings.BurnSpan = 1;
        foreach (var prefab in game.order_settings.m_Customer)
        {
            prefab.GetComponent<CustomerController>().m_OrderTimeSpan = 0.1f;
            prefab.GetComponent<NavMeshAgent>().speed = 60;
        }
        Host.Run(0);
        if (mode != null) Choose(mode);
        return game;
    }

    protected static void Choose(string mode)
    {
        Press(mode);
        Until(() => GameSystem.CheckManual && !Find("Modes"));
    }

    /// <summary>Puts a hand item ("Meat", "Cheese", "Tomato", "Lettuce") on the bun of the plate.</summary>
    protected static void Put(string item, int vans = 0)
    {
        var held = GameController.Hand.transform.FindChild("item" + item).gameObject;
        held.SetActive(true);
        GameSystem.Item = held;
        Press("Vans" + vans + "/VansBottom");
    }

    /// <summary>The pieces of a recipe code, bottom to top.</summary>
    protected static string[] Recipe(int code)
    {
        string[][] stacks = { new[] { "Meat" }, new[] { "Meat", "Cheese" }, new[] { "Meat", "Meat" }, new[] { "Meat", "Cheese", "Meat", "Cheese" } };
        string[][] tops = { new string[0], new[] { "Tomato" }, new[] { "Lettuce" }, new[] { "Tomato", "Lettuce" } };
        return stacks[(code - 1) % 4].Concat(tops[(code - 1) / 4]).ToArray();
    }

    protected static void Build(int code, int vans = 0)
    {
        foreach (var item in Recipe(code)) Put(item, vans);
        Press("Vans" + vans + "/VansTop");
    }
}
