using System;
using System.Collections.Generic;
using System.Linq;
using RotaryHeart.Lib.SerializableDictionary;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Build;

public static partial class Program
{
    static partial void RegisterRestaurants()
    {
        for (int r = 1; r <= Data.Restaurants; r++)
        {
            int restaurant = r;
            SceneManager.RegisterScene($"Restaurant{r}", () => RestaurantScene.Build(Data.Current, restaurant));
        }
    }
}

/// <summary>A restaurant scene: managers, the kitchen along the top of the walkable loop, the tables along its bottom, the player, the HUD.</summary>
public static class RestaurantScene
{
    public const int Tables = 2;

    /// <summary>Objects wake in this order: the enabler first (it tags the level's kitchen objects before the machines start), the dialogue last.</summary>
    public static void Build(Data data, int restaurant)
    {
        Root("MachineryEnabler", typeof(MachineryEnabler));
        Root("GameManager", typeof(GameManager)).GetComponent<GameManager>().Set("_foodDatabase", data.FoodDB)
            .Set("_restaurantUpgradeTable", data.UpgradeTables[restaurant - 1]);
        Root("CustomerManager", typeof(CustomerManager)).GetComponent<CustomerManager>().Set("_customerWaitTimes",
            Enum.GetValues<CustomerType>().Distinct().Select(t => new CustomerWaitTime { type = t, initialOrderDuration = 1, greenToYellow = 15, yellowToRed = 30, leave = 45 }));
        Root("RestaurantVisuals", typeof(RestaurantVisuals)).GetComponent<RestaurantVisuals>().Set("_upgradables", new RestaurantVisuals.UpgradeGraphics[0]);
        Root("GameTimer", typeof(GameTimer));
        Root("WalkableArea", typeof(WalkableArea)).GetComponent<EdgeCollider2D>().points =
            new[] { new Vector2(-5, -2), new Vector2(5, -2), new Vector2(5, 2), new Vector2(-5, 2), new Vector2(-5, -2) };
        Kitchen(data, Root("Kitchen"));
        var customer = CustomerController();
        var tables = Root("Tables");
        for (int t = 0; t < Tables; t++) Table(data, tables, t, -3f + 6f * t, customer);
        Player();
        Hud(data);
        Dialogue();
    }

    private static GameObject Root(string name, params Type[] types) => Go(name, (GameObject)null, types);

    private static GameObject At(this GameObject go, float x, float y)
    {
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    private static T With<T>(this T component, Action<T> action)
    {
        action(component);
        return component;
    }

    private static SpriteRenderer Renderer(string name, GameObject parent, string sprite = null) =>
        Add<SpriteRenderer>(name, parent.transform).With(r => r.sprite = sprite == null ? null : Sprite(sprite));

    /// <summary>An object the player walks to when it is clicked (its reach point is itself); the kitchen stands above the loop's top edge.</summary>
    private static GameObject Reachable(string name, GameObject parent, float x, params Type[] types)
    {
        var go = Go(name, parent, typeof(BoxCollider2D), typeof(Reachable)).At(x, 2.5f);
        go.GetComponent<Reachable>().Set("reachPoint", go.transform);
        foreach (var type in types) go.AddComponent(type);
        return go;
    }

    private static KitchenObject Tag(GameObject go, KitchenObjectChannel channel) => go.AddComponent<KitchenObject>().Set("_kitchenObjectChannel", channel);

    /// <summary>The machine's look per upgrade tier, each with its animator.</summary>
    private static void Tiers(GameObject machine, int tiers = 2)
    {
        var graphics = Go("Graphics", machine, typeof(MachineryGraphicsProvider));
        for (int i = 0; i < tiers; i++) Renderer($"Tier{i}", graphics, $"{machine.name}{i}").gameObject.AddComponent<Animator>();
    }

    private static FoodView FoodView(string name, GameObject parent, bool image = false) =>
        Go(name, parent, image ? typeof(Image) : typeof(SpriteRenderer), typeof(FoodView)).GetComponent<FoodView>();

    private static FoodProgressView Progress(GameObject machine)
    {
        var go = Go("Progress", machine).Inactive();
        var burning = Image("Burning", go.transform, "BurningIcon");
        burning.gameObject.SetActive(false);
        return go.AddComponent<FoodProgressView>().Set("_back", Image("Back", go.transform)).Set("_progressBar", Image("Bar", go.transform))
            .Set("_burningIcon", burning).Set("_foodView", FoodView("Food", go, true)).Set("_burningProgress", Sprite("Burning"))
            .Set("_preparingBack", Sprite("ProgressBack")).Set("_preparingProgress", Sprite("Preparing"));
    }

    private static OverseeringTutorial Overseer(string key) => new OverseeringTutorial().Set("_tutorialKey", key).Set("_tutorialSections", new TutorialSection[0]);

    private static void Kitchen(Data data, GameObject kitchen)
    {
        Container(data, kitchen, "Dough", "dough", -4.5f);
        Container(data, kitchen, "Vegetables", "vegetables", -3.5f);
        var stash = Reachable("OvenStash", kitchen, -1.5f, typeof(FoodStash));
        stash.GetComponent<FoodStash>().Set("_machineryType", "oven");
        FoodView("Food", stash);
        Cooking(data, kitchen, "Oven", "oven", -2.5f, 5f, "Baking", stash.GetComponent<FoodStash>());
        Cooking(data, kitchen, "CuttingBoard", "man", -0.5f, -1f, "Chopping").AddComponent<CuttingBoard>();
        var scott = Go("Scott", kitchen, typeof(Animator), typeof(Scott)).At(-0.5f, 3.5f).GetComponent<Animator>();
        scott.runtimeAnimatorController = new AnimatorController("Scott").AddState("Idle")
            .AddTransition(null, "Cutting", a => a.GetFloat("Cut") >= 0f).AddTransition(null, "Idle", a => a.GetFloat("Cut") < 0f);
        scott.SetFloat("Cut", -1f);
        var cheese = Machine(data, kitchen, "Cheese", 0.5f, typeof(ImmediateMachinery));
        cheese.GetComponent<ImmediateMachinery>().Set("_machineryType", "cheese").Set("_processedFoods", data.Relations["cheese"]);
        Generator(data, kitchen, "SodaMachine", "soda", 1.5f, typeof(GeneratorAutomatic));
        var warmer = Generator(data, kitchen, "PizzaWarmer", "pepperoni", 2.5f, typeof(GeneratorManual));
        Reachable("WarmerStash", warmer, 1f, typeof(GeneratorManualFoodStash)).At(1f, 0f);
        Go("Graphics", Reachable("Trash", kitchen, 4.5f, typeof(TrashBox)), typeof(Animator));
    }

    private static GameObject Machine(Data data, GameObject kitchen, string name, float x, Type type)
    {
        var machine = Reachable(name, kitchen, x, type);
        Tag(machine, data.Channels[name]);
        Tiers(machine);
        Progress(machine);
        return machine;
    }

    private static void Container(Data data, GameObject kitchen, string name, string food, float x)
    {
        var container = Reachable(name, kitchen, x);
        Tag(container, data.Channels[name]);
        Tiers(container, 1);
        var counter = Go("PremiumCounter", container, typeof(Canvas));
        Text("Count", counter.transform);
        container.AddComponent<RawFoodContainer>().Set("_foodName", food).Set("_premiumCounterCanvas", counter.GetComponent<Canvas>());
    }

    private static GameObject Cooking(Data data, GameObject kitchen, string name, string type, float x, float overcook, string sound, params FoodStash[] stashes)
    {
        var machine = Machine(data, kitchen, name, x, typeof(CookingMachinery));
        machine.GetComponent<CookingMachinery>().Set("_primaryInstance", true).Set("_machineryType", type).Set("_overcookTime", overcook)
            .Set("_foodStashes", stashes).Set("_cookingView", FoodView("Cooked", machine)).Set("_processedFoods", data.Relations[type])
            .Set("_cookingClip", Data.Clip(sound, 10f)).Set("_tutorial", Overseer("OVERSEER_BURNT"));
        return machine;
    }

    private static GameObject Generator(Data data, GameObject kitchen, string name, string food, float x, Type type)
    {
        var machine = Machine(data, kitchen, name, x, type);
        var slots = Enumerable.Range(1, 3).Select(i => Renderer($"Slot{i}", machine, data.FoodDB.FindFood(food).Sprite.name).gameObject).ToArray();
        machine.GetComponent<GeneratorMachinery>().Set("_foodName", food).Set("_generatedObjects", slots);
        return machine;
    }

    /// <summary>The customers' animator: Disabled while the table is free, else the state of the last trigger the customer set.</summary>
    private static AnimatorController CustomerController()
    {
        var controller = new AnimatorController("Customer").AddState("Disabled")
            .AddTransition(null, "Disabled", a => !a.GetBool("Occupied")).AddTransition("Disabled", "Seated", a => a.GetBool("Occupied"));
        foreach (var state in new[] { "Waiting", "WaitingYellow", "WaitingRed", "Eating", "Drinking", "Complete", "Leaving" })
        {
            controller.AddTransition(null, state, a => a.GetBool("Occupied") && a.GetBool("Customer" + state));
        }
        return controller;
    }

    /// <summary>A table: its customer (looks per customer type, order cloud with its patience bar, tip coin), the table's look and particles.</summary>
    private static void Table(Data data, GameObject tables, int number, float x, AnimatorController controller)
    {
        var table = Go($"Table{number + 1}", tables, typeof(BoxCollider2D), typeof(CustomerController), typeof(Clickable), typeof(Blinker),
            typeof(CustomerGraphicsProvider)).At(x, -2.5f);
        table.GetComponent<Reachable>().Set("reachPoint", table.transform);
        Looks(table, controller);
        var particles = Go("Particles", table, typeof(ParticlePlayer));
        particles.GetComponent<ParticlePlayer>().Set("_particles", new SerializableDictionaryBase<ParticlePlayer.ParticleType, ParticleSystem>
        {
            [ParticlePlayer.ParticleType.ORDER] = Add<ParticleSystem>("Order", particles.transform),
            [ParticlePlayer.ParticleType.MUSIC] = Add<ParticleSystem>("Music", particles.transform),
        });
        table.GetComponent<CustomerController>().Set("_tableNumber", number).Set("_graphicsProvider", table.GetComponent<CustomerGraphicsProvider>())
            .Set("_orderVisuals", Order(table)).Set("_tipGraphics", Coin(data, table))
            .Set("_tableGraphics", new RestaurantVisuals.UpgradeGraphics().Set("_renderer", Renderer("TableGraphics", table)).Set("_graphics", new[] { Sprite("Table"), Sprite("TableUpgraded") }))
            .Set("_overseeringTutorial", Overseer("OVERSEER_RED")).Set("_eatClip", new AnimationClip { length = 2f })
            .Set("_leaveClip", new AnimationClip { length = 1f }).Set("_completeClip", new AnimationClip { length = 0.5f });
    }

    /// <summary>Four regular customers (one per RegularType, in its order) and a rich uncle, sharing the table's food and drink renderers.</summary>
    private static void Looks(GameObject table, AnimatorController controller)
    {
        var food = Renderer("Food", table);
        var drink = Renderer("Drink", table);
        CustomerGraphicsProvider.ListGraphicsWrapper List(params RegularType[] types) => new CustomerGraphicsProvider.ListGraphicsWrapper().Set("_graphics", types.Select(type =>
        {
            var go = Go(type == RegularType.NONE ? "RichUncle" : type.ToString(), table, typeof(Animator), typeof(SkeletonMecanim), typeof(MeshRenderer));
            go.GetComponent<Animator>().runtimeAnimatorController = controller;
            return go.AddComponent<CustomerGraphics>().Set("_custType", type).Set("_graphics", new[] { go.GetComponent<MeshRenderer>() })
                .Set("_drinkGraphics", drink).Set("_foodGraphics", food);
        }).ToList());
        table.GetComponent<CustomerGraphicsProvider>().Set("_graphics", new SerializableDictionaryBase<CustomerType, CustomerGraphicsProvider.ListGraphicsWrapper>
        {
            [CustomerType.REGULAR] = List(RegularType.MALE1, RegularType.MALE2, RegularType.FEMALE1, RegularType.FEMALE2),
            [CustomerType.RICH_UNCLE] = List(RegularType.NONE),
        });
    }

    /// <summary>The order cloud (two foods, the rich uncle's counter) and the patience bar, green, yellow, red or frozen; hidden until the customer orders.</summary>
    private static OrderVisuals Order(GameObject table)
    {
        var visuals = Go("OrderVisuals", table).Inactive();
        var cloud = Go("Cloud", visuals, typeof(Image), typeof(OrderClicker));
        FoodView("Food1", cloud, true);
        FoodView("Food2", cloud, true);
        Text("Count", Go("Counter", cloud).Inactive().transform);
        var patience = Add<Slider>("Patience", visuals.transform);
        var frozen = Image("Frozen", visuals.transform, "Frozen");
        frozen.gameObject.SetActive(false);
        string[] moods = { "Green", "Yellow", "Red", "Frozen" };
        return visuals.AddComponent<OrderVisuals>().Set("_cloud", cloud.GetComponent<Image>()).Set("_barFill", Image("Fill", patience))
            .Set("_barBG", Image("Background", patience)).Set("_frozenIcon", frozen).Set("_popup", cloud.AddComponent<Popup>().Set("_onEnable", false))
            .Set("_clouds", moods.Select(m => Sprite("Cloud" + m))).Set("_progressBarFull", moods.Select(m => Sprite("Bar" + m)))
            .Set("_progressBarBG", moods.Select(m => Sprite("BarBack" + m)));
    }

    /// <summary>The tip: a coin with the amount, flying to the HUD's coin (the coin channel's kitchen object).</summary>
    private static CoinClicker Coin(Data data, GameObject table)
    {
        var coin = Go("Coin", table, typeof(CoinClicker));
        Renderer("CoinIcon", coin, "Coin").gameObject.SetActive(false);
        var amount = Go("Amount", coin, typeof(CanvasGroup)).Inactive();
        Text("Text", amount.transform);
        var trail = Add<ParticleSystem>("Trail", coin.transform);
        trail.gameObject.SetActive(false);
        return coin.GetComponent<CoinClicker>().Set("_trail", trail).Set("_coinText", amount.GetComponent<CanvasGroup>()).Set("_coin", data.CoinChannel)
            .Set("_textFadeSpeed", 1f);
    }

    private static void Player()
    {
        var player = Root("Player", typeof(PlayerController), typeof(PlayerMovement)).At(0f, 2f);
        var graphics = Go("Graphics", player, typeof(Animator));
        var hands = new[] { "HandL", "HandR" }.Select(name => FoodView(name, graphics).With(v => Renderer("Premium", v.gameObject, "Premium").gameObject.SetActive(false)));
        player.GetComponent<PlayerSlots>().Set("_views", hands.ToList());
        player.GetComponent<PlayerController>().Set("_playerGraphics", graphics.transform).Set("_collectClip", new AnimationClip { length = 0.5f })
            .Set("_steps", Data.Clip("Steps", 0.5f));
    }

    private static void Hud(Data data)
    {
        var hud = Root("HUD", typeof(Canvas));
        var timer = Go("Timer", hud);
        var view = Go("TimerView", timer);
        Text("Text", view.transform, "--:--");
        view.AddComponent<TimerView>().Set("_hideParent", timer.transform).Set("_icon", Image("Icon", view.transform, "Clock"))
            .Set("_normalIcon", Sprite("Clock")).Set("_freezeIcon", Sprite("ClockFrozen"));
        var score = Go("Score", hud);
        Text("Text", score.transform, "0");
        var bar = Add<Slider>("Progress", score.transform);
        score.AddComponent<ScoreView>().Set("_progressBar", bar).Set("_starPositions", new[] { 0.33f, 0.66f, 1f })
            .Set("_stars", Enumerable.Range(1, 3).Select(i => Image("Star" + i, score.transform, "StarOff"))).Set("_starIconOn", Sprite("StarOn"));
        Text("Text", Go("Customers", hud, typeof(CustomerCountView)).transform);
        Go("LevelNumber", hud, typeof(LevelNumberView));
        Tag(Image("Coin", hud.transform, "CoinCounter").gameObject, data.CoinChannel).Set("_nonDestroyable", true);
        var pause = Button("Pause", hud.transform);
        pause.onClick.AddPersistentListener(pause.gameObject.AddComponent<PauseButton>(), nameof(PauseButton.OpenPauseMenu));
        Root("MoveIcons", typeof(MoveIconDrawer)).GetComponent<MoveIconDrawer>().Set("icon", GameObject.CreatePrefab("MoveIcon", typeof(SpriteRenderer))
            .With(icon => icon.GetComponent<SpriteRenderer>().sprite = Sprite("MoveIcon")));
        var tutorial = Go("Tutorial", hud);
        var blocker = Go("Blocker", tutorial, typeof(Image), typeof(RestaurantBlocker)).Inactive();
        FadeEffect Info(string name)
        {
            var fader = MainScene.Fader(Go(name, tutorial), 0.2f);
            Text("Text", fader.transform);
            return fader;
        }
        var marker = Go("AdvanceMarker", tutorial, typeof(Image));
        marker.GetComponent<Image>().enabled = false;
        Go("Hint", marker, typeof(CanvasGroup));
        tutorial.AddComponent<TutorialManager>().Set("_blocker", blocker.GetComponent<RestaurantBlocker>()).Set("_tutorialInfoTop", Info("InfoTop"))
            .Set("_tutorialInfoBot", Info("InfoBottom")).Set("_iconHint", marker.AddComponent<TutorialAdvanceMarker>().Set("_graphics", marker.GetComponent<Image>()));
    }

    /// <summary>Last, so that the level's dialogue starts once the kitchen, player and HUD have taken the loaded level.</summary>
    private static void Dialogue()
    {
        var dialogue = Root("Dialogue");
        GameObject Cloud(string name)
        {
            var cloud = Go(name, dialogue, typeof(Image)).Inactive();
            cloud.GetComponent<Image>().sprite = Sprite(name);
            Text("Text", cloud.transform);
            return cloud;
        }
        var skipper = Go("Skipper", dialogue, typeof(Image), typeof(DialogueSkipper)).Inactive();
        dialogue.AddComponent<DialogueManager>().Set("_leftDialogueCloud", Cloud("BelmeraSays")).Set("_rightDialogueCloud", Cloud("ScottSays"))
            .Set("_skipper", skipper.GetComponent<DialogueSkipper>());
    }
}

public static partial class Menus
{
    static partial void LevelMenus(Data data, List<Menu> menus)
    {
        menus.Add(Menu<GameplayMenu>("GameplayMenu"));
        var pause = Menu<PauseMenu>("PauseMenu").Set("_restartPrompt", "RESTART_PROMPT").Set("_levelSelectPrompt", "LEVEL_SELECT_PROMPT");
        Button("Resume", pause, pause, nameof(PauseMenu.OnBackPressed));
        Button("Restart", pause, pause, nameof(PauseMenu.Restart));
        Button("LevelSelect", pause, pause, nameof(PauseMenu.GoToLevelSelect));
        Button("Settings", pause, pause, nameof(PauseMenu.OpenSettings));
        Button("Help", pause, pause, nameof(PauseMenu.OpenHelpMenu));
        menus.Add(pause);
        var end = Menu<LevelEndMenu>("LevelEndMenu");
        var stars = Enumerable.Range(1, 3).Select(i =>
        {
            var star = Go("Star" + i, end, typeof(Image));
            Text("Requirement", star.transform);
            return star.AddComponent<StarRequirementView>().Set("_scoredSprite", Sprite("StarOn")).Set("_empty", Sprite("StarOff"));
        });
        Button("Restart", end, end, nameof(LevelEndMenu.RestartLevel));
        Button("Back", end, end, nameof(LevelEndMenu.EndLevel));
        menus.Add(end.Set("_loseKey", "LEVEL_LOST").Set("_winKey", "LEVEL_WON").Set("_earnedKey", "EARNED").Set("_winImage", Sprite("Won"))
            .Set("_winClip", Data.Clip("LevelWon", 2f)).Set("_loseClip", Data.Clip("LevelLost", 2f))
            .Set("_loseImage", Sprite("Lost")).Set("_bgImage", Image("Background", end)).Set("_header", Text("Header", end))
            .Set("_balanceText", Text("Earned", end)).Set("_starGraphics", stars.ToArray()));
    }
}
