// The host's part of the three scenes: the objects that the Unity scenes held, built in code from
// the game's own components, with blank placeholder art (named sprites, clips and materials).
// Gazeable objects stand on the plane z = 10 in front of the camera, so that looking at one hits
// no other.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Burger.Main;
using Burger.Title;
using Garrarex;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

/// <summary>
/// Builds the objects of the Title, Main and Result scenes in code and gives the engine one builder
/// per scene name. Every builder goes through Build, which makes the tagged main camera with its
/// gaze raycaster, fade and selection radial, plus an inactive Prefabs holder, and only then runs
/// the scene's own method. The static radial, fade and prefabs fields pass those shared objects
/// from Build to the scene methods, so they hold the current scene's objects only once Build has
/// begun. Scene methods wire the game's scripts by setting their fields directly, through Obj,
/// Button and Prefab.
/// </summary>
public static class Scenes
{
    static SelectionRadial radial;
    static VRCameraFade fade;
    static Transform prefabs;

    public static void Register()
    {
        // Loading a scene runs its builder again, so each load builds a fresh set of objects.
        Host.Register("Title", () => Build("Title", TitleScene));
        Host.Register("Main", () => Build("Main", MainScene));
        Host.Register("Result", () => Build("Result", ResultScene));
    }

    static void Build(string name, Action build)
    {
        Console.WriteLine("scene: " + name);
        var camera = Obj("Main Camera");
        // Camera.main finds the camera by this tag, so Look and Tap in Program depend on it.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // m_Camera is not public, hence Set.
        Set(camera.AddComponent<VREyeRaycaster>(), "m_Camera", camera.transform);
        fade = camera.AddComponent<VRCameraFade>();
        radial = camera.AddComponent<SelectionRadial>();
        // Each build makes a new holder, since loading destroys the previous scene's roots;
        // because it is inactive, the scripts on its templates do not run.
        prefabs = Obj("Prefabs", active: false).transform;
        build();
    }

    static void TitleScene()
    {
        // The client's Hostname is set by reflection from GARRAREX_HOST, falling back to
        // localhost:8780 when the variable is unset.
        Set(Obj("GarrarexClient").AddComponent<GarrarexClient>(), "Hostname",
            Environment.GetEnvironmentVariable("GARRAREX_HOST") ?? "localhost:8780");
        // In Title the controller runs with m_MainSceneFlag false and gets only the radial and
        // fade.
        Obj("GameController").AddComponent<Burger.Main.GameController>().main_setting =
            new Burger.Main.GameController.MainSettings { m_MainSceneFlag = false, set_SelectionRadial = radial, m_CameraFade = fade };

        // The panel comes first, so that its back button's Start, which hides the panel, runs first.
        var ranking = Obj("Ranking");
        var menu = Obj("Menu");
        var start = Button("Start", menu.transform, -2, 0).AddComponent<Burger.Main.SceneLoadScript>();
        start.m_SceneToLoad = "Main";
        start.m_CameraFade = fade;
        // The load script takes the VRInteractiveItem that Button put on the same object.
        start.m_InteractiveItem = start.GetComponent<VRInteractiveItem>();
        start.audioSource = start.gameObject.AddComponent<AudioSource>();
        start.m_StartSE = new AudioClip("StartSE");
        // Both ranking buttons get the same panel and menu and differ only in Mode: 0 here, 1 for
        // the back button.
        RankingButton("RankingButton", menu.transform, 2, 0, 0, ranking, menu);
        string[] scores = { "EasyScore", "NormalScore", "HardScore" };
        for (int i = 0; i < 3; i++)
        {
            // Labels stand at x = -3, 0, 3 (3 * i - 3), y = 2, on the ranking panel.
            var score = Obj(scores[i], ranking.transform, 3 * i - 3, 2, 10);
            score.AddComponent<TextMesh>();
            // ScoreMode follows the order of scores, from 1 for EasyScore to 3 for HardScore.
            score.AddComponent<HighScore>().ScoreMode = i + 1;
        }
        RankingButton("BackButton", ranking.transform, 0, -2, 1, ranking, menu);
    }

    static void RankingButton(string name, Transform parent, float x, float y, int mode, GameObject ranking, GameObject menu)
    {
        var button = Button(name, parent, x, y).AddComponent<RankingController>();
        button.m_SelectionRadial = radial;
        button.m_InteractiveItem = button.GetComponent<VRInteractiveItem>();
        button.Ranking = ranking;
        button.Menu = menu;
        button.Mode = mode;
    }

    static void MainScene()
    {
        // Its settings are filled in at the end, once every object they refer to exists.
        var game = Obj("GameController").AddComponent<Burger.Main.GameController>();
        var bgm = new[] { "BGM0", "BGM1", "BGM2" }.Select(n => Obj(n).AddComponent<AudioSource>()).ToArray();
        // Of the three music sources only BGM0 starts enabled.
        bgm[1].enabled = bgm[2].enabled = false;
        var activeSE = Obj("ActiveSE").AddComponent<AudioSource>();

        // お客の入口、レジ、待ち場所、帰り道
        Obj("Customer", null, 0, 0, 30);
        var cash = Obj("CashPoint");
        var wait = Obj("WaitPoint");
        for (int i = 0; i < 3; i++)
        {
            // Three lanes at x = -4, 0, 4 (4 * i - 4), with the cash points at z = 20 and the wait
            // points at z = 24.
            Obj("CashPoint" + i, cash.transform, 4 * i - 4, 0, 20);
            Obj("WaitPoint" + i, wait.transform, 4 * i - 4, 0, 24);
        }
        Obj("GoHomePoint", null, 12, 0, 30).AddComponent<CapsuleCollider>();
        var trays = Obj("Trays");
        for (int i = 0; i < 3; i++)
        {
            // Trays follow the lanes at x = -4, 0, 4 and start hidden, each with its own inactive
            // effect children and AudioSource.
            var tray = Tray("Tray" + i, trays.transform, 4 * i - 4, 1, 18);
            tray.SetActive(false);
            Obj("Explosion", tray.transform, active: false);
            Obj("Eff_ItemGetShine", tray.transform, active: false);
            tray.AddComponent<AudioSource>();
        }

        // 焼き場と肉箱
        Obj("Meats", null, -12, 1, 10);
        var particle = Obj("GrillParticle", null, -12, 0, 10, active: false);
        // Tagged GrillParticle and inactive; the meat box also gets a direct reference to it.
        particle.tag = "GrillParticle";
        var meatBox = Button("MeatBox", null, -8, 4);
        // The meat box's AudioSource also goes to the main settings as m_MeatBoxAudio.
        var meatBoxAudio = meatBox.AddComponent<AudioSource>();
        var box = meatBox.AddComponent<VRMeatBoxController>();
        box.m_InteractiveItem = meatBox.GetComponent<VRInteractiveItem>();
        // Raw, grilled and burnt patties are templates from Patty, which differ only in name and
        // event code.
        box.m_Meat = Patty("RawMeat");
        box.m_GrillParticle = particle;

        // The hand sits just ahead of the camera at z = 3, holding one inactive child per item
        // name.
        var hand = Obj("Hand", null, 0, -3, 3);
        string[] items = { "itemMeat", "itemCheese", "itemTomato", "itemLettuce" };
        foreach (var item in items) Obj(item, hand.transform, active: false);
        string[] boxes = { "CheeseBox", "TomatoBox", "LettuceBox" };
        for (int i = 0; i < 3; i++)
        {
            // Box i hands out items[i + 1], so itemMeat is skipped: CheeseBox at x = 6 gives
            // itemCheese, TomatoBox at x = 8 gives itemTomato and LettuceBox at x = 10 gives
            // itemLettuce.
            var getItem = Button(boxes[i], null, 6 + 2 * i, 4).AddComponent<GetItem>();
            getItem.m_InteractiveItem = getItem.GetComponent<VRInteractiveItem>();
            getItem.m_ItemName = items[i + 1];
            getItem.audioSource = getItem.gameObject.AddComponent<AudioSource>();
            getItem.m_ClickSE = new AudioClip("ClickSE");
            getItem.m_MoveItem = Prefab("Fly" + boxes[i]);
        }
        var dust = Button("DustBox", null, 12, 4).AddComponent<VRDustController>();
        dust.m_InteractiveItem = dust.GetComponent<VRInteractiveItem>();
        dust.m_Description = Obj("Description", null, 12, 6, 10);

        // 表示
        var score = Obj("Score", null, -4, 10, 10);
        var time = Obj("Time", null, 4, 10, 10);
        var frames = Obj("FPS", null, -8, 10, 10);
        frames.AddComponent<fps>().text = frames.AddComponent<TextMesh>();
        var framesText = Obj("FPSText", null, 8, 10, 10);
        framesText.AddComponent<Burger.Utils.fpsActiove>().text = framesText.AddComponent<Text>();
        var timeUp = Obj("TimeUp", null, 0, 10, 10, active: false);

        // モード選択、マニュアル、トースター
        var modes = Obj("Modes");
        var toaster = Obj("Toaster").AddComponent<VRToasterController>();
        toaster.m_Vans = Bun();
        // Four plates at x = -6, -2, 2, 6 (4 * i - 6) under the toaster; its Update puts bun id i
        // back on plate i.
        for (int i = 0; i < 4; i++) toaster.m_Plates.Add(Obj("Plate" + i, toaster.transform, 4 * i - 6, 1, 10).transform);
        string[] modeNames = { "Easy", "Normal", "Hard" };
        var colliders = new List<BoxCollider>();
        for (int i = 0; i < 3; i++)
        {
            // Easy, Normal and Hard stand at x = -4, 0, 4 with m_GameMode 1 to 3, and their
            // colliders are collected for the manual's m_ModeCollider.
            var mode = Button(modeNames[i], modes.transform, 4 * i - 4, 6).AddComponent<ModeSelect>();
            mode.m_InteractiveItem = mode.GetComponent<VRInteractiveItem>();
            mode.m_GameMode = i + 1;
            mode.gameController = game;
            mode.m_ModeParent = modes;
            mode.m_ClickSE = new AudioClip("ClickSE");
            mode.audioSource = mode.gameObject.AddComponent<AudioSource>();
            mode.m_toaster = toaster;
            colliders.Add(mode.GetComponent<BoxCollider>());
        }
        var manual = Button("Manual", null, 0, 8).AddComponent<ManualMenu>();
        manual.gameObject.AddComponent<Animator>();
        manual.m_InteractiveItem = manual.GetComponent<VRInteractiveItem>();
        manual.audioSource = manual.gameObject.AddComponent<AudioSource>();
        manual.m_TapSE = new AudioClip("TapSE");
        manual.m_CancelSE = new AudioClip("CancelSE");
        // The manual gets the renderers of the score and time displays, whose TextMeshes go to the
        // score settings below.
        manual.m_HightScore = new List<MeshRenderer> { score.AddComponent<MeshRenderer>(), time.AddComponent<MeshRenderer>() };
        manual.m_ModeCollider = colliders;
        manual.m_Effect = Obj("Effect", manual.transform);
        manual.PopStand = Obj("PopStand", manual.transform).AddComponent<SkinnedMeshRenderer>();
        manual.tex_pop_ring = new Material("tex_pop_ring");
        manual.tex_pop_ring_low = new Material("tex_pop_ring_low");
        manual.tex_pop_ring_en = new Material("tex_pop_ring_en");
        manual.tex_pop_ring_en_low = new Material("tex_pop_ring_en_low");
        manual.m_TapHere = Obj("TapHere", manual.transform);

        game.main_setting = new Burger.Main.GameController.MainSettings
        {
            m_MainSceneFlag = true, set_SelectionRadial = radial, m_CameraFade = fade, m_TimeupImage = timeUp,
            set_Hand = hand, m_MeatBoxAudio = meatBoxAudio, m_ActiveSE = activeSE, m_Jingle = new AudioClip("Jingle")
        };
        game.order_settings = new Burger.Main.GameController.OrderSettings
        {
            m_Box1 = Obj("Box1", null, -10, -2, 10),
            m_Box2 = Obj("Box2", null, 10, -2, 10),
            m_Burger = Enumerable.Range(0, 17).Select(i => new Sprite(Recipe(i))).ToList(),
            m_Customer = new[] { "FemaleA", "MaleA", "FemaleB", "MaleB", "Bear" }.Select(CustomerPrefab).ToList()
        };
        var canvas = Prefab("ScoreCanvas");
        var combo = Obj("combo", canvas.transform);
        foreach (var n in new[] { "score", "score_shadow", "combo", "combo_shadow" }) Obj(n, combo.transform).AddComponent<TextMesh>();
        game.score_settings = new Burger.Main.GameController.ScoreSettings
        {
            ScoreCanvas = canvas, m_TotalScoreText = score.AddComponent<TextMesh>(), m_TimeText = time.AddComponent<TextMesh>()
        };
        game.meat_settings = new Burger.Main.GameController.MeatSettings { m_GrillMeat = Patty("GrillMeat"), m_BurntMeat = Patty("BurntMeat") };
    }

    /// <summary>The order sprite's name tells what the recipe holds, index = recipe code.</summary>
    static string Recipe(int code)
    {
        if (code == 0) return "none";
        // Codes 1 to 16 split into variant (code - 1) % 4 and kind (code - 1) / 4: code 6 gives
        // variant 1 and kind 1, so "6:meat+cheese+tomato", and code 16 gives "16:meat x2+cheese
        // x2+tomato+lettuce". A code above 16 or below 0 indexes past the arrays and throws.
        int variant = (code - 1) % 4, kind = (code - 1) / 4;
        string[] kinds = { "", "+tomato", "+lettuce", "+tomato+lettuce" };
        string[] variants = { "meat", "meat+cheese", "meat x2", "meat x2+cheese x2" };
        return code + ":" + variants[variant] + kinds[kind];
    }

    static GameObject Tray(string name, Transform parent, float x, float y, float z)
    {
        var tray = Obj(name, parent, x, y, z);
        tray.AddComponent<Animator>();
        Obj("Order", tray.transform).AddComponent<SpriteRenderer>();
        Obj("TimeCount", tray.transform).AddComponent<TextMesh>();
        var set = Obj("hambergurSet", tray.transform);
        // Sixteen children, Recipe1 to Recipe16, numbered like the nonzero codes that Recipe
        // names.
        for (int i = 1; i <= 16; i++) Obj("Recipe" + i, set.transform);
        return tray;
    }

    static GameObject CustomerPrefab(string name)
    {
        var customer = Prefab(name);
        customer.AddComponent<CustomerController>().m_BombSE = new AudioClip("BombSE");
        customer.AddComponent<NavMeshAgent>();
        customer.AddComponent<Animator>();
        Obj("OkoEmo", customer.transform).AddComponent<SpriteRenderer>().enabled = false;
        Obj("OnpuEmo", customer.transform).AddComponent<SpriteRenderer>().enabled = false;
        // Each customer template carries its own hidden tray at (0, 1, -1), built like the counter
        // trays.
        Tray("Tray", customer.transform, 0, 1, -1).SetActive(false);
        return customer;
    }

    static GameObject Patty(string name)
    {
        var patty = Prefab(name);
        var meat = patty.AddComponent<VRMeatController>();
        // The event code is the template's name, as Button does it, and the collider is a fixed
        // 0.8 x 0.5 x 0.8 box.
        meat.m_InteractiveItem = patty.AddComponent<VRInteractiveItem>();
        meat.m_InteractiveItem.EventCode = name;
        patty.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.5f, 0.8f);
        meat.m_PutSE = new AudioClip("PutSE");
        meat.m_PickSE = new AudioClip("PickSE");
        return patty;
    }

    static GameObject Bun()
    {
        var bun = Prefab("Vans");
        var recipe = bun.AddComponent<VRRecipeController>();
        recipe.MeatBlock = Prefab("MeatBlock");
        recipe.Cheese = Prefab("CheeseBlock");
        recipe.TomatoBlock = Prefab("TomatoBlock");
        recipe.LettuceBlock = Prefab("LettuceBlock");
        recipe.m_ReturnMeat = Prefab("ReturnMeat");
        recipe.m_ReturnCheese = Prefab("ReturnCheese");
        recipe.m_ReturnTomato = Prefab("ReturnTomato");
        recipe.m_ReturnLettuce = Prefab("ReturnLettuce");
        recipe.m_CashierSE = new AudioClip("CashierSE");
        // Both halves are Button objects at z = 0, so they sit on the bun itself;
        // VRToasterController finds them by the names VansBottom and VansTop.
        var bottom = Button("VansBottom", bun.transform, 0, 0, 0).AddComponent<VRDressController>();
        bottom.m_InteractiveItem = bottom.GetComponent<VRInteractiveItem>();
        bottom.gameObject.AddComponent<AudioSource>();
        var top = Button("VansTop", bun.transform, 0, -2, 0).AddComponent<VRSubRecipeController>();
        top.m_InteractiveItem = top.GetComponent<VRInteractiveItem>();
        top.DressVansTop = Prefab("DressVansTop");
        top.gameObject.AddComponent<AudioSource>();
        return bun;
    }

    static void ResultScene()
    {
        var game = Obj("GameController").AddComponent<Burger.Result.GameController>();
        // Label puts a UI Text on a child of the controller at z = 10; the five lines run from y =
        // 6 down to y = 2.
        Text Label(string name, float y) => Obj(name, game.transform, 0, y, 10).AddComponent<Text>();
        game.m_ScoreText = Label("Score", 6);
        game.m_MaxComboText = Label("MaxCombo", 5);
        game.m_ComboBonusText = Label("ComboBonus", 4);
        game.m_TotalScoreText = Label("TotalScore", 3);
        game.m_HightScoreText = Label("HighScore", 2);
        var back = Button("Back", null, 0, 0).AddComponent<Burger.Result.SceneLoadScript>();
        back.m_SceneToLoad = "Title";
        back.m_SelectionRadial = radial;
        back.m_CameraFade = fade;
        back.m_InteractiveItem = back.GetComponent<VRInteractiveItem>();
    }

    /// <summary>An object at a position relative to its parent.</summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        go.SetActive(active);
        return go;
    }

    static GameObject Prefab(string name) => Obj(name, prefabs);

    /// <summary>A gazeable object: a VRInteractiveItem whose event code is its name, and a box collider.</summary>
    static GameObject Button(string name, Transform parent, float x, float y, float z = 10)
    {
        var go = Obj(name, parent, x, y, z);
        // The event code follows the name, so renaming a button also changes its code.
        go.AddComponent<VRInteractiveItem>().EventCode = name;
        go.AddComponent<BoxCollider>();
        return go;
    }

    /// <summary>
    /// Only non-public instance fields are searched: a public field, or a private one declared on a
    /// base class, is not found, and the null field then throws a NullReferenceException.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
