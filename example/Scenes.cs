/*
 * Builds the game's five scenes in code. Register stores a name and a builder for each in
 * Engine.scenes in build order, so index 0, "Main Menu", is the scene Host.Start loads. Each
 * builder makes GameObjects through Make, adds the game's components, fills their public fields
 * and binds each button to a component method as an Action delegate. The object names are what the
 * host's commands and the tests look up, so renaming one breaks those lookups. Per-level arrays
 * hold Levels entries, built by PerLevel so that entry level - 1 belongs to that level.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The five scenes in build order, each built as the engine would load it: just the objects that
/// the scripts use, their fields wired as in the inspector, art as named blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// This sets both the number of level buttons and the length of every per-level array in
    /// MainScene; changing it changes both together.
    /// </summary>
    const int Levels = 15;

    public static void Register()
    {
        // Cleared first, so a repeated Host.Start does not append a second copy and the indexes
        // stay 0 to 4.
        Engine.scenes.Clear();
        Engine.scenes.Add(("Main Menu", MainMenu));
        Engine.scenes.Add(("InAppPurchase", InAppPurchase));
        Engine.scenes.Add(("LevelSelection", LevelSelection));
        Engine.scenes.Add(("Loading", () => Make("Loading").AddComponent<Loading>()));
        Engine.scenes.Add(("MainScene", MainScene));
    }

    static void MainMenu()
    {
        var policy = Make("privacy").AddComponent<privacy>();
        // The panel must exist before the three buttons below, which take it as their parent; the
        // buttons' handlers are bound to this privacy instance.
        policy.priv_Policy = Make("Policy panel");
        MakeButton("Policy link", policy.link, policy.priv_Policy);
        MakeButton("Agree", policy.Agree, policy.priv_Policy);
        MakeButton("Policy exit", policy.Exit, policy.priv_Policy);

        var menu = Make("GameStart").AddComponent<GameStart>();
        menu.cam = Make("Main Camera").AddComponent<Camera>();
        menu.Sound_Touch = Art<AudioClip>("Touch sound");
        menu.VolumeOnB = Art<Sprite>("Volume on");
        menu.VolumeOff = Art<Sprite>("Volume off");
        MakeButton("Play", menu.PlayLevel);
        menu.vol = MakeButton("Volume", menu.Volume_Button);
        // VolumeButton and vol are the same object; its Image starts with the "on" sprite, the one
        // that is compared after volume clicks.
        menu.VolumeButton = menu.vol.gameObject;
        menu.VolumeButton.AddComponent<Image>().sprite = menu.VolumeOnB;
        menu.rate = MakeButton("Rate", menu.Rate);
        menu.mor = MakeButton("More", menu.More);
        menu.exit = MakeButton("Exit", menu.Exit);
        // The rate window is built hidden. The exit window below keeps Make's default and is built
        // active.
        menu.RateWind = Make("Rate window", active: false);
        MakeButton("Rate now", menu.RateNow, menu.RateWind);
        MakeButton("Rate later", menu.RateLater, menu.RateWind);
        menu.ExitWind = Make("Exit window");
        MakeButton("Exit now", menu.ExitNow, menu.ExitWind);
        MakeButton("Exit later", menu.ExitLater, menu.ExitWind);
    }

    static void InAppPurchase()
    {
        var shop = Make("Purchase").AddComponent<Purchase>();
        shop.Sound_Touch = Art<AudioClip>("Touch sound");
        // The bus at each index costs PlayerPrice at the same index: index 0, "City Bus", costs 0
        // and index 1, "School Bus", costs 500. All five models start hidden.
        shop.PlayerShow = new[] { "City Bus", "School Bus", "Coach", "Double Decker", "Amphibus" }.Select(name => Make(name, active: false)).ToArray();
        shop.PlayerPrice = new[] { 0, 500, 1000, 2000, 3000 };
        shop.ScoreMenu = MakeText("Score");
        // Score_Txt is the label named "Price", the one that shows a bus's price.
        shop.Score_Txt = MakeText("Price");
        MakeButton("Prev", shop.Prev);
        MakeButton("Next", shop.Next);
        // Buy starts hidden and Play shown.
        shop.BuyButton = MakeButton("Buy", shop.ItemShow, active: false).gameObject;
        shop.PlayButton = MakeButton("Play", shop.PlayLevel).gameObject;
        MakeButton("Home", shop.HomeButton);
        shop.BuyCanvas = Make("Confirm window", active: false);
        MakeButton("Yes", shop.Buy_item, shop.BuyCanvas);
        MakeButton("No", shop.No_Buy, shop.BuyCanvas);
        shop.NotEnough = Make("Not enough window", active: false);
        MakeButton("Watch", shop.WatchVideo, shop.NotEnough);
        MakeButton("No watch", shop.No_Watch, shop.NotEnough);
        // The stat bars start empty; MakeImage would otherwise fill them to 1.
        shop.power_br = MakeImage("Power bar", fill: 0);
        shop.power_t = MakeText("Power");
        shop.weight_bar = MakeImage("Weight bar", fill: 0);
        shop.weight_t = MakeText("Weight");
        shop.grip_bar = MakeImage("Grip bar", fill: 0);
        shop.grip_t = MakeText("Grip");
    }

    static void LevelSelection()
    {
        var levels = Make("LevelManger").AddComponent<LevelManger>();
        for (int level = 1; level <= Levels; level++)
        {
            // chosen is a fresh copy on each pass, so each button's lambda keeps its own level.
            // Capturing the for-loop variable itself would give every button the value left after
            // the loop, 16.
            int chosen = level;
            MakeButton("Level " + level, () => levels.PlayLevel(chosen));
        }
    }

    static void MainScene()
    {
        var game = Make("GameController");
        var controller = game.AddComponent<GameController>();
        game.AddComponent<AudioSource>();
        controller.levelUpMusic = Art<AudioClip>("Level up music");
        controller.levelFailMusic = Art<AudioClip>("Level fail music");
        // The time grows with the level: level 1 gets 100 s, level 15 gets 240 s.
        controller.mytime = PerLevel(level => 90 + 10 * level);
        controller._Levels = PerLevel(level => Make("Level " + level));
        // Start stops are tagged "sParking" and placed at (0, 0, 20 * level); level 2's stop is at
        // z = 40.
        controller._StarPos = PerLevel(level => MakeTrigger("Start stop " + level, "sParking", 0, 0, 20 * level));
        // Emissions are children of the start stops, so _StarPos must be filled first. The same
        // order holds for _EndPos and _d_Emmisions below.
        controller._s_Emmisions = PerLevel(level => Make("Start emission " + level, controller._StarPos[level - 1]));
        controller._ShiftPos = PerLevel(level => Place(Make("Shift point " + level), 10, 0, 20 * level));
        controller._EndPos = PerLevel(level => MakeTrigger("End stop " + level, "dParking", 200, 0, 20 * level));
        controller._d_Emmisions = PerLevel(level => Make("End emission " + level, controller._EndPos[level - 1]));
        // Three spawn points at x = -100, -200 and -300.
        controller._busPos = Enumerable.Range(1, 3).Select(point => Place(Make("Spawn point " + point), -100 * point, 0, 0)).ToArray();

        var bar = Make("Bar", active: false);
        var fill = MakeImage("Bar fill", bar, fill: 0);
        var blank = Make("Blank screen", active: false);
        var drops = Enumerable.Range(1, 3).Select(point => Make("Drop point " + point)).ToArray();
        // All five buses share one progress bar, one blank screen and one set of drop points.
        controller._busses = Enumerable.Range(1, 5).Select(number => MakeBus("Bus " + number, fill, blank, drops)).ToArray();
        MakeTrigger("Water", "water", 0, 0, 0);
        MakeTrigger("Ground", "ground", 0, 0, 0);
        // "OutTarget" also carries the tag "InTarget". Host.Trigger takes the first active match,
        // so "enter X InTarget" finds the object named InTarget, which is created first.
        MakeTrigger("InTarget", "InTarget", 10, 0, 20);
        MakeTrigger("OutTarget", "InTarget", 200, 0, 40);
        foreach (var name in new[] { "Passenger1", "Passenger2" })
            MakeWalker(name).AddComponent<Passengers>();
        // Unlike the walkers, the last passenger has a collider but no Animator or NavMeshAgent.
        var last = Make("LastPassenger");
        last.AddComponent<LastPassenger>();
        last.AddComponent<CapsuleCollider>();
        foreach (var name in new[] { "DropPassenger1", "DropPassenger2" })
            MakeWalker(name).AddComponent<DropPassanger>();

        var view = Make("Camera");
        view.AddComponent<Camera>();
        var look = view.AddComponent<LookAt>();
        // The camera targets are children of the level objects, one start target and one end
        // target per level.
        look._startTarget = PerLevel(level => Place(Make("Start target " + level, controller._Levels[level - 1]), 0, 0, 10).transform);
        look._endTarget = PerLevel(level => Place(Make("End target " + level, controller._Levels[level - 1]), 10, 0, 0).transform);
        Make("Rotating part").AddComponent<Rotation>();
        controller.Rcc = Make("Mobile controls");
        controller.Rcc.AddComponent<RCC_MobileButtons>();

        var gui = Make("GuiControl").AddComponent<GuiControl>();
        gui.btn_Sound = Art<AudioClip>("Button sound");
        controller.timeText = MakeText("Clock");
        controller.scoreMenu = MakeText("Total score");
        controller.pause_Btn = MakeButton("Pause", gui.Pause);
        // One object is stored in both fields, so the GuiControl and the GameController act on the
        // same hint window; the time hint below works the same way.
        gui.hintWindow = controller.HintWindow = Make("Hint window");
        // Each hint is built with its full sentence as a child of the hint window.
        controller.AlignText = PerLevel(level => MakeText("Hint " + level, controller.HintWindow, "Level " + level + ": pick up the passengers and take them to the drop point."));
        MakeButton("Close hint", gui.HintWindow_remove, controller.HintWindow);
        gui.TimeHint = controller.TimeHint = Make("Time hint", active: false);
        MakeButton("Close time hint", gui.TimeHintWindow_remove, controller.TimeHint);
        gui.pausWindow = Make("Pause window", active: false);
        MakeButton("Resume", gui.Resume, gui.pausWindow);
        MakeButton("Restart", gui.Restart, gui.pausWindow);
        MakeButton("Main menu", gui.MainMenu, gui.pausWindow);

        controller.LevelUpCanvas = Make("Level up window").AddComponent<Canvas>();
        var up = controller.LevelUpCanvas.gameObject;
        controller.star1 = MakeImage("Star 1", up);
        controller.star2 = MakeImage("Star 2", up);
        controller.star3 = MakeImage("Star 3", up);
        controller.lavelUpScore = MakeText("Level up score", up);
        MakeButton("Next", gui.lavelSlection, up);
        MakeButton("Home", gui.HomeButton, up);
        // Buttons in different windows get distinct names because the host clicks the first object
        // with a name; two buttons both named "Restart" would be ambiguous.
        MakeButton("Level up restart", gui.Restart, up);
        MakeButton("Rate", gui.Rate, up);
        controller.LevelFailCanvas = Make("Level fail window").AddComponent<Canvas>();
        var fail = controller.LevelFailCanvas.gameObject;
        controller.levelFailScore = MakeText("Level fail score", fail);
        MakeButton("Level fail restart", gui.Restart, fail);
        MakeButton("Level fail home", gui.HomeButton, fail);
    }

    /// <summary>
    /// Four WheelColliders sit on the bus object itself, so only the FLC, FRC, RLC and RRC fields
    /// tell them apart. The water wheel models start hidden and the normal ones shown. p_barBas is
    /// the bar fill's parent, the shared "Bar".
    /// </summary>
    static GameObject MakeBus(string name, Image fill, GameObject blank, GameObject[] drops)
    {
        var o = Make(name);
        var bus = o.AddComponent<BusController>();
        o.AddComponent<Rigidbody>();
        o.AddComponent<RCC_CarControllerV3>();
        bus.FLC = o.AddComponent<WheelCollider>();
        bus.FRC = o.AddComponent<WheelCollider>();
        bus.RLC = o.AddComponent<WheelCollider>();
        bus.RRC = o.AddComponent<WheelCollider>();
        bus.rw_FL = Make("Water wheel FL", o, false);
        bus.rw_FR = Make("Water wheel FR", o, false);
        bus.rw_RL = Make("Water wheel RL", o, false);
        bus.rw_RR = Make("Water wheel RR", o, false);
        bus.FL = Make("Wheel FL", o);
        bus.FR = Make("Wheel FR", o);
        bus.RL = Make("Wheel RL", o);
        bus.RR = Make("Wheel RR", o);
        bus.p_barBas = fill.gameObject.parent;
        bus.p_bar = fill;
        bus.BlankScreen = blank;
        bus._DropLevel = drops;
        return o;
    }

    static GameObject MakeWalker(string name)
    {
        var o = Make(name);
        o.AddComponent<Animator>();
        // The agent starts disabled.
        o.AddComponent<NavMeshAgent>().enabled = false;
        o.AddComponent<CapsuleCollider>();
        return o;
    }

    static T[] PerLevel<T>(Func<int, T> make)
    {
        // Entry i holds make(i + 1), so make always sees levels 1 to Levels.
        return Enumerable.Range(1, Levels).Select(make).ToArray();
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var o = new GameObject(name, parent);
        // Activity is set after construction; inactive objects stay out of the host's active-only
        // searches such as Trigger.
        o.SetActive(active);
        return o;
    }

    static GameObject Place(GameObject o, float x, float y, float z)
    {
        o.transform.position = new Vector3(x, y, z);
        return o;
    }

    static GameObject MakeTrigger(string name, string tag, float x, float y, float z)
    {
        var o = Place(Make(name), x, y, z);
        o.tag = tag;
        // A tag plus a Collider is exactly what Host.Trigger searches for.
        o.AddComponent<Collider>();
        return o;
    }

    static Button MakeButton(string name, Action onClick, GameObject parent = null, bool active = true)
    {
        var button = Make(name, parent, active).AddComponent<Button>();
        button.onClick = onClick;
        return button;
    }

    static Text MakeText(string name, GameObject parent = null, string text = "")
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image MakeImage(string name, GameObject parent = null, float fill = 1)
    {
        var image = Make(name, parent).AddComponent<Image>();
        image.fillAmount = fill;
        return image;
    }

    static T Art<T>(string name) where T : Object, new()
    {
        // Sprites and clips carry only a name, which the audio classes print and the tests
        // compare.
        return new T { name = name };
    }
}
