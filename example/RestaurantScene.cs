/*
 * Builds each restaurant's scene from code and adds the level menus. RegisterRestaurants registers
 * one builder per restaurant, named "Restaurant1" up to Data.Restaurants, and each builder reads
 * Data.Current only when its scene is built, not when it is registered. Build makes the root
 * objects in a fixed order and fills their components' fields by name, with the helpers below
 * making the children: a row of kitchen objects at y 2.5 above the walkable rectangle, the tables
 * at y -2.5 below it, the player, the HUD and the dialogue. The Data instance supplies the
 * channels, food database and upgrade tables that tie these objects together, and one customer
 * animator controller is shared by every table. LevelMenus adds the gameplay, pause and level-end
 * menus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RotaryHeart.Lib.SerializableDictionary;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Build;

public static partial class Program
{
    static partial void RegisterRestaurants()
    {
        // r counts from 1, so the scene names run from "Restaurant1" to "Restaurant" plus
        // Data.Restaurants, and Build receives the same 1-based number.
        for (int r = 1; r <= Data.Restaurants; r++)
        {
            // A for loop has one variable for all passes, so each lambda needs its own copy.
            // Without it every registered builder would read the value left after the loop,
            // Data.Restaurants + 1, and every scene would be built for that number.
            int restaurant = r;
            SceneManager.RegisterScene($"Restaurant{r}", () => RestaurantScene.Build(Data.Current, restaurant));
        }
    }
}

/// <summary>A restaurant scene: managers, the kitchen along the top of the walkable loop, the tables along its bottom, the player, the HUD.</summary>
public static class RestaurantScene
{
    /// <summary>
    /// The count of tables built per scene; Build spaces them with x = -3 + 6t.
    /// </summary>
    public const int Tables = 2;

    /// <summary>Objects wake in this order: the enabler first (it tags the level's kitchen objects before the machines start), the dialogue last.</summary>
    public static void Build(Data data, int restaurant)
    {
        Root("MachineryEnabler", typeof(MachineryEnabler));
        // restaurant is 1-based, so restaurant 1 takes UpgradeTables[0] and restaurant 2 takes
        // UpgradeTables[1].
        Root("GameManager", typeof(GameManager)).GetComponent<GameManager>().Set("_foodDatabase", data.FoodDB)
            .Set("_restaurantUpgradeTable", data.UpgradeTables[restaurant - 1]);
        // One wait-time entry per distinct CustomerType value, all with the same timings: order
        // after 1, yellow at 15, red at 30, leave at 45. Distinct drops enum names that share a
        // value, so no value gets two entries.
        Root("CustomerManager", typeof(CustomerManager)).GetComponent<CustomerManager>().Set("_grumpPenaltyWaitTime", 5f).Set("_comedianBonusWaitTime", 5f).Set("_customerWaitTimes",
            Enum.GetValues<CustomerType>().Distinct().Select(t => new CustomerWaitTime { type = t, initialOrderDuration = 1, greenToYellow = 15, yellowToRed = 30, leave = 45 }));
        var visuals = Root("RestaurantVisuals", typeof(RestaurantVisuals));
        // The interior renderer starts with no sprite; its tier looks are "Interior" and then
        // "InteriorUpgraded".
        visuals.GetComponent<RestaurantVisuals>().Set("_upgradables", new[] { Upgradable(Renderer("Interior", visuals), "Interior", "InteriorUpgraded") });
        var volume = Root("PostProcessing", typeof(Volume), typeof(PostProcessingController)).GetComponent<Volume>();
        // The loaded profile gets a ColorAdjustments override added before it is assigned, and the
        // controller is handed the same Volume.
        volume.profile = Asset<VolumeProfile>("PostProcessing").With(p => p.Add<ColorAdjustments>());
        volume.GetComponent<PostProcessingController>().Set("_volume", volume);
        Root("CameraAutoSizer", typeof(CameraAutoSizer));
        Root("GameTimer", typeof(GameTimer));
        // A closed loop: the fifth point repeats the first, so the edges go all round the
        // rectangle from x -5 to 5 and y -2 to 2. The kitchen sits at y 2.5 just above the top
        // edge and the tables at y -2.5 just below the bottom edge.
        Root("WalkableArea", typeof(WalkableArea)).GetComponent<EdgeCollider2D>().points =
            new[] { new Vector2(-5, -2), new Vector2(5, -2), new Vector2(5, 2), new Vector2(-5, 2), new Vector2(-5, -2) };
        Kitchen(data, Root("Kitchen"));
        // Built once and passed to every table, so all customers of all tables share this one
        // controller.
        var customer = CustomerController();
        var tables = Root("Tables");
        // With Tables = 2, t 0 gives x -3 (Table1) and t 1 gives x 3 (Table2).
        for (int t = 0; t < Tables; t++) Table(data, tables, t, -3f + 6f * t, customer);
        MusicBox();
        HiddenObject(data);
        Player();
        Hud(data);
        Dialogue();
    }

    /// <summary>
    /// The cast types the null parent as a GameObject, so a root object is made without a parent.
    /// </summary>
    private static GameObject Root(string name, params Type[] types) => Go(name, (GameObject)null, types);

    /// <summary>
    /// Sets the local position with z 0 and returns the same object, so placement chains onto
    /// creation.
    /// </summary>
    private static GameObject At(this GameObject go, float x, float y)
    {
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    /// <summary>
    /// Runs the action on the value and returns the value itself, so setup fits inside an
    /// expression.
    /// </summary>
    private static T With<T>(this T component, Action<T> action)
    {
        action(component);
        return component;
    }

    /// <summary>
    /// A null sprite name leaves the renderer empty instead of looking a sprite up.
    /// </summary>
    private static SpriteRenderer Renderer(string name, GameObject parent, string sprite = null) =>
        Add<SpriteRenderer>(name, parent.transform).With(r => r.sprite = sprite == null ? null : Sprite(sprite));

    /// <summary>An object the player walks to when it is clicked (its reach point is itself); the kitchen stands above the loop's top edge.</summary>
    private static GameObject Reachable(string name, GameObject parent, float x, params Type[] types)
    {
        // Every reachable object starts at y 2.5; callers that need another place move it
        // afterwards with At.
        var go = Go(name, parent, typeof(BoxCollider2D), typeof(Reachable)).At(x, 2.5f);
        go.GetComponent<Reachable>().Set("reachPoint", go.transform);
        // The extra component types are added after the collider and Reachable, in the order
        // given.
        foreach (var type in types) go.AddComponent(type);
        return go;
    }

    /// <summary>
    /// Adds a KitchenObject on the given channel and returns it, so callers can set more of its
    /// fields.
    /// </summary>
    private static KitchenObject Tag(GameObject go, KitchenObjectChannel channel) => go.AddComponent<KitchenObject>().Set("_kitchenObjectChannel", channel);

    /// <summary>The machine's look per upgrade tier, each with its animator.</summary>
    private static void Tiers(GameObject machine, int tiers = 2)
    {
        // All tier renderers hang under one "Graphics" child that carries the graphics provider.
        var graphics = Go("Graphics", machine, typeof(MachineryGraphicsProvider));
        // Tier i shows the sprite named after the machine plus i: "Oven" gets "Oven0" and "Oven1",
        // while containers pass tiers 1 and get only "Dough0" or "Vegetables0".
        for (int i = 0; i < tiers; i++) Renderer($"Tier{i}", graphics, $"{machine.name}{i}").gameObject.AddComponent<Animator>();
    }

    private static FoodView FoodView(string name, GameObject parent, bool image = false) =>
        Go(name, parent, image ? typeof(Image) : typeof(SpriteRenderer), typeof(FoodView)).GetComponent<FoodView>();

    private static FoodProgressView Progress(GameObject machine)
    {
        // The progress view starts inactive, and its burning icon is also hidden inside it.
        var go = Go("Progress", machine).Inactive();
        var burning = Image("Burning", go.transform, "BurningIcon");
        burning.gameObject.SetActive(false);
        return go.AddComponent<FoodProgressView>().Set("_back", Image("Back", go.transform)).Set("_progressBar", Image("Bar", go.transform))
            .Set("_burningIcon", burning).Set("_foodView", FoodView("Food", go, true)).Set("_burningProgress", Sprite("Burning"))
            .Set("_preparingBack", Sprite("ProgressBack")).Set("_preparingProgress", Sprite("Preparing"));
    }

    /// <summary>A tutorial shown the first time its key's event happens (once per profile), its marker at the given object, which advancing interacts with.</summary>
    private static OverseeringTutorial Overseer(string key, GameObject at, TutorialSection section) =>
        new OverseeringTutorial().Set("_tutorialKey", key).Set("_tutorialSections", new[] { section }).Set("_overrideKitchenObject", at);

    private static RestaurantVisuals.UpgradeGraphics Upgradable(SpriteRenderer renderer, params string[] tiers) =>
        new RestaurantVisuals.UpgradeGraphics().Set("_renderer", renderer).Set("_graphics", tiers.Select(Sprite));

    private static void Kitchen(Data data, GameObject kitchen)
    {
        // The object name picks both the channel and the sprites ("Dough0"); the lower-case string
        // is the food name.
        Container(data, kitchen, "Dough", "dough", -4.5f);
        Container(data, kitchen, "Vegetables", "vegetables", -3.5f);
        // Two stashes for the oven, at x -1.5 and -2, both of machinery type "oven". ToArray runs
        // the Select once, so each stash is made once and the same array goes to the oven.
        var stashes = new[] { ("OvenStash", -1.5f), ("OvenStash2", -2f) }.Select(s =>
        {
            var stash = Reachable(s.Item1, kitchen, s.Item2, typeof(FoodStash));
            FoodView("Food", stash);
            return stash.GetComponent<FoodStash>().Set("_machineryType", "oven");
        }).ToArray();
        // The oven at x -2.5 has an overcook time of 5, plays "Baking" while cooking and owns both
        // stashes.
        Cooking(data, kitchen, "Oven", "oven", -2.5f, 5f, "Baking", stashes);
        // The cutting board uses machinery type "man", overcook time -1, no stashes, and gets a
        // CuttingBoard component on top of its cooking machine.
        Cooking(data, kitchen, "CuttingBoard", "man", -0.5f, -1f, "Chopping").AddComponent<CuttingBoard>();
        // Scott stands at the cutting board's x, -0.5, one unit above the row.
        var scott = Go("Scott", kitchen, typeof(Animator), typeof(Scott)).At(-0.5f, 3.5f).GetComponent<Animator>();
        // Cut at 0 or above leads to Cutting, below 0 to Idle; setting Cut to -1 right after keeps
        // Scott idle from the start.
        scott.runtimeAnimatorController = new AnimatorController("Scott").AddState("Idle")
            .AddTransition(null, "Cutting", a => a.GetFloat("Cut") >= 0f).AddTransition(null, "Idle", a => a.GetFloat("Cut") < 0f);
        scott.SetFloat("Cut", -1f);
        var cheese = Machine(data, kitchen, "Cheese", 0.5f, typeof(ImmediateMachinery));
        // The cheese machine's processed foods come from the "cheese" relations.
        cheese.GetComponent<ImmediateMachinery>().Set("_machineryType", "cheese").Set("_processedFoods", data.Relations["cheese"]);
        Generator(data, kitchen, "SodaMachine", "soda", 1.5f, typeof(GeneratorAutomatic));
        var warmer = Generator(data, kitchen, "PizzaWarmer", "pepperoni", 2.5f, typeof(GeneratorManual));
        // The stash is a child of the warmer, and At(1, 0) replaces the position Reachable gave
        // it, so it sits one unit right of the warmer at the warmer's height.
        Reachable("WarmerStash", warmer, 1f, typeof(GeneratorManualFoodStash)).At(1f, 0f);
        // The trash at x 4.5 gets an animated "Graphics" child.
        Go("Graphics", Reachable("Trash", kitchen, 4.5f, typeof(TrashBox)), typeof(Animator));
    }

    /// <summary>
    /// Each machine is a reachable object of the given type, tagged with the channel named like the
    /// object, with two tier looks and a hidden progress view; data.Channels needs an entry for
    /// every name passed here.
    /// </summary>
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
        // A container is a clickable reachable with one tier look and a premium counter canvas
        // that holds a "Count" text.
        var container = Reachable(name, kitchen, x, typeof(Clickable));
        Tag(container, data.Channels[name]);
        Tiers(container, 1);
        var counter = Go("PremiumCounter", container, typeof(Canvas));
        Text("Count", counter.transform);
        container.AddComponent<RawFoodContainer>().Set("_foodName", food).Set("_premiumCounterCanvas", counter.GetComponent<Canvas>());
    }

    private static GameObject Cooking(Data data, GameObject kitchen, string name, string type, float x, float overcook, string sound, params FoodStash[] stashes)
    {
        // _processedFoods is looked up by the machinery type, not by the object's name, so the
        // cutting board reads the "man" relations; every cooking machine gets the same burnt
        // tutorial, pointed at itself.
        var machine = Machine(data, kitchen, name, x, typeof(CookingMachinery));
        machine.GetComponent<CookingMachinery>().Set("_primaryInstance", true).Set("_machineryType", type).Set("_overcookTime", overcook)
            .Set("_foodStashes", stashes).Set("_cookingView", FoodView("Cooked", machine)).Set("_processedFoods", data.Relations[type])
            .Set("_cookingClip", Data.Clip(sound, 10f)).Set("_tutorial", Overseer("OVERSEER_BURNT", machine, Data.Section("TUTORIAL_BURNT", TextPositionTutorial.TOP)));
        return machine;
    }

    private static GameObject Generator(Data data, GameObject kitchen, string name, string food, float x, Type type)
    {
        var machine = Machine(data, kitchen, name, x, type);
        // Three slots, Slot1 to Slot3, each showing the generated food's sprite found by name in
        // the food database; ToArray makes them once.
        var slots = Enumerable.Range(1, 3).Select(i => Renderer($"Slot{i}", machine, data.FoodDB.FindFood(food).Sprite.name).gameObject).ToArray();
        machine.GetComponent<GeneratorMachinery>().Set("_foodName", food).Set("_generatedObjects", slots);
        return machine;
    }

    /// <summary>The customers' animator: Disabled while the table is free, else the state of the last trigger the customer set.</summary>
    private static AnimatorController CustomerController()
    {
        // Disabled holds while Occupied is false, whatever the other bools say; once Occupied,
        // Disabled moves on to Seated.
        var controller = new AnimatorController("Customer").AddState("Disabled")
            .AddTransition(null, "Disabled", a => !a.GetBool("Occupied")).AddTransition("Disabled", "Seated", a => a.GetBool("Occupied"));
        foreach (var state in new[] { "Waiting", "WaitingYellow", "WaitingRed", "Eating", "Drinking", "Complete", "Leaving" })
        {
            // Each state has its own bool named "Customer" plus the state, for example
            // "CustomerWaitingRed", and is entered only while Occupied is also true. The foreach
            // variable is fresh on each pass, so each lambda tests its own state.
            controller.AddTransition(null, state, a => a.GetBool("Occupied") && a.GetBool("Customer" + state));
        }
        return controller;
    }

    /// <summary>A table: its customer (looks per customer type, order cloud with its patience bar, tip coin), the table's look and particles.</summary>
    private static void Table(Data data, GameObject tables, int number, float x, AnimatorController controller)
    {
        // Named Table1 and Table2 from the 0-based number and placed at y -2.5, below the walkable
        // loop.
        var table = Go($"Table{number + 1}", tables, typeof(BoxCollider2D), typeof(CustomerController), typeof(Clickable), typeof(Blinker),
            typeof(CustomerGraphicsProvider)).At(x, -2.5f);
        table.GetComponent<Reachable>().Set("reachPoint", table.transform);
        Looks(table, controller);
        var particles = Go("Particles", table, typeof(ParticlePlayer));
        // One particle system per kind, order and music, under the "Particles" child.
        particles.GetComponent<ParticlePlayer>().Set("_particles", new SerializableDictionaryBase<ParticlePlayer.ParticleType, ParticleSystem>
        {
            [ParticlePlayer.ParticleType.ORDER] = Add<ParticleSystem>("Order", particles.transform),
            [ParticlePlayer.ParticleType.MUSIC] = Add<ParticleSystem>("Music", particles.transform),
        });
        // The controller keeps the 0-based number; the eat, leave and complete clips are empty
        // clips that only carry lengths of 2, 1 and 0.5.
        table.GetComponent<CustomerController>().Set("_tableNumber", number).Set("_graphicsProvider", table.GetComponent<CustomerGraphicsProvider>())
            .Set("_orderVisuals", Order(data, table, number)).Set("_tipGraphics", Coin(data, table))
            .Set("_tableGraphics", Upgradable(Renderer("TableGraphics", table), "Table", "TableUpgraded"))
            .Set("_overseeringTutorial", Overseer("OVERSEER_RED", table, Data.Section("TUTORIAL_RED", TextPositionTutorial.BOTTOM)))
            .Set("_eatClip", new AnimationClip { length = 2f })
            .Set("_leaveClip", new AnimationClip { length = 1f }).Set("_completeClip", new AnimationClip { length = 0.5f });
    }

    /// <summary>Four regular customers (one per RegularType, in its order), a rich uncle, a grump, an airhead and a comedian, sharing the table's food and drink renderers.</summary>
    private static void Looks(GameObject table, AnimatorController controller)
    {
        // One food and one drink renderer per table, shared by all eight customer looks there.
        var food = Renderer("Food", table);
        var drink = Renderer("Drink", table);
        // Each look is its own Spine object driven by the shared controller; the special customers
        // keep RegularType.NONE.
        CustomerGraphics Look(string name, RegularType type = RegularType.NONE)
        {
            var go = Go(name, table, typeof(Animator), typeof(SkeletonMecanim), typeof(MeshRenderer));
            go.GetComponent<Animator>().runtimeAnimatorController = controller;
            return go.AddComponent<CustomerGraphics>().Set("_custType", type).Set("_graphics", new[] { go.GetComponent<MeshRenderer>() })
                .Set("_drinkGraphics", drink).Set("_foodGraphics", food);
        }
        CustomerGraphicsProvider.ListGraphicsWrapper List(params CustomerGraphics[] looks) => new CustomerGraphicsProvider.ListGraphicsWrapper().Set("_graphics", looks);
        table.GetComponent<CustomerGraphicsProvider>().Set("_graphics", new SerializableDictionaryBase<CustomerType, CustomerGraphicsProvider.ListGraphicsWrapper>
        {
            [CustomerType.REGULAR] = List(new[] { RegularType.MALE1, RegularType.MALE2, RegularType.FEMALE1, RegularType.FEMALE2 }.Select(t => Look(t.ToString(), t)).ToArray()),
            [CustomerType.RICH_UNCLE] = List(Look("RichUncle")),
            [CustomerType.GRUMP] = List(Look("Grump")),
            [CustomerType.AIRHEAD] = List(Look("Airhead")),
            [CustomerType.COMEDIAN] = List(Look("Comedian")),
        });
    }

    /// <summary>The order cloud (two foods, the rich uncle's counter; tagged for tutorials by table) and the patience bar, green, yellow, red or frozen; hidden until the customer orders.</summary>
    private static OrderVisuals Order(Data data, GameObject table, int number)
    {
        var visuals = Go("OrderVisuals", table).Inactive();
        var cloud = Go("Cloud", visuals, typeof(Image), typeof(OrderClicker));
        // The cloud's kitchen object carries the table number as its index on the shared "Order"
        // channel, which tells the tables' clouds apart.
        Tag(cloud, data.Channels["Order"]).Set("_index", number);
        FoodView("Food1", cloud, true);
        FoodView("Food2", cloud, true);
        // The counter and its "Count" text start inactive.
        Text("Count", Go("Counter", cloud).Inactive().transform);
        var patience = Add<Slider>("Patience", visuals.transform);
        var frozen = Image("Frozen", visuals.transform, "Frozen");
        frozen.gameObject.SetActive(false);
        // One order for the three sprite lists below, so index i is the same mood in each: index 2
        // gives "CloudRed", "BarRed" and "BarBackRed".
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
        // The coin icon, the amount text and the trail all start hidden.
        Renderer("CoinIcon", coin, "Coin").gameObject.SetActive(false);
        var amount = Go("Amount", coin, typeof(CanvasGroup)).Inactive();
        Text("Text", amount.transform);
        var trail = Add<ParticleSystem>("Trail", coin.transform);
        trail.gameObject.SetActive(false);
        // CoinChannel is also the channel of the HUD's coin counter, which links each tip coin to
        // that counter.
        return coin.GetComponent<CoinClicker>().Set("_trail", trail).Set("_coinText", amount.GetComponent<CanvasGroup>()).Set("_coin", data.CoinChannel)
            .Set("_textFadeSpeed", 1f);
    }

    private static void Player()
    {
        // The player starts at (0, 2), on the loop's top edge below the kitchen.
        var player = Root("Player", typeof(PlayerController), typeof(PlayerMovement)).At(0f, 2f);
        var graphics = Go("Graphics", player, typeof(Animator));
        // Two hands, each a FoodView with a hidden "Premium" marker; the Select is lazy and runs
        // once, when ToList builds the list.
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
        // Three positions, 0.33, 0.66 and 1, one for each of the three star images, which all
        // start as "StarOff".
        score.AddComponent<ScoreView>().Set("_progressBar", bar).Set("_starPositions", new[] { 0.33f, 0.66f, 1f })
            .Set("_stars", Enumerable.Range(1, 3).Select(i => Image("Star" + i, score.transform, "StarOff"))).Set("_starIconOn", Sprite("StarOn"));
        Text("Text", Go("Customers", hud, typeof(CustomerCountView)).transform);
        Go("LevelNumber", hud, typeof(LevelNumberView));
        // Tagged with the same CoinChannel as the tables' tip coins and marked as not destroyable.
        Tag(Image("Coin", hud.transform, "CoinCounter").gameObject, data.CoinChannel).Set("_nonDestroyable", true);
        var pause = Button("Pause", hud.transform);
        // The pause button calls OpenPauseMenu on a PauseButton added to the button itself.
        pause.onClick.AddPersistentListener(pause.gameObject.AddComponent<PauseButton>(), nameof(PauseButton.OpenPauseMenu));
        // The order and pause abilities need 100 points and level 3, the premium ability 100
        // points and level 5.
        Ability<OrderAbility>(hud, "OrderAbility", 100, 3).Set("_orderWaitUI", Add<ParticleSystem>("Waiting", hud.transform));
        Ability<PauseAbility>(hud, "PauseAbility", 100, 3).Set("_freezeTime", 5f);
        Ability<PremiumAbility>(hud, "PremiumAbility", 100, 5);
        Tooltip(hud);
        Root("MoveIcons", typeof(MoveIconDrawer)).GetComponent<MoveIconDrawer>().Set("icon", GameObject.CreatePrefab("MoveIcon", typeof(SpriteRenderer))
            .With(icon => icon.GetComponent<SpriteRenderer>().sprite = Sprite("MoveIcon")));
        var tutorial = Go("Tutorial", hud);
        var blocker = Go("Blocker", tutorial, typeof(Image), typeof(RestaurantBlocker)).Inactive();
        blocker.GetComponent<Image>().sprite = Sprite("Blocker");
        // Each info panel is a fader of 0.2 whose alpha starts at 0, so both top and bottom panels
        // start invisible.
        FadeEffect Info(string name)
        {
            var fader = MainScene.Fader(Go(name, tutorial), 0.2f);
            fader.GetComponent<CanvasGroup>().alpha = 0f;
            Text("Text", fader.transform);
            return fader;
        }
        var marker = Go("AdvanceMarker", tutorial, typeof(Image));
        marker.GetComponent<Image>().sprite = Sprite("AdvanceMarker");
        // The marker's image starts disabled and is the same image handed to the advance marker as
        // its graphics.
        marker.GetComponent<Image>().enabled = false;
        Go("Hint", marker, typeof(CanvasGroup));
        tutorial.AddComponent<TutorialManager>().Set("_blocker", blocker.GetComponent<RestaurantBlocker>()).Set("_tutorialInfoTop", Info("InfoTop"))
            .Set("_tutorialInfoBot", Info("InfoBottom")).Set("_iconHint", marker.AddComponent<TutorialAdvanceMarker>().Set("_graphics", marker.GetComponent<Image>()));
    }

    /// <summary>An ability's button with its charge, hidden in the first restaurant's levels before the given one; its first charge shows its tutorial, whose advancing uses it.</summary>
    private static T Ability<T>(GameObject hud, string name, int points, int level) where T : Ability
    {
        var button = Button(name, hud.transform);
        var ability = button.gameObject.AddComponent<T>();
        // Inside this class Ability names the method, so global:: is needed to reach the Ability
        // type's Invoke.
        button.onClick.AddPersistentListener(ability, nameof(global::Ability.Invoke));
        // Every ability shares the "OVERSEER_ABILITY" key, and its section is drawn on the canvas.
        return ability.Set("_pointRequirement", points).Set("_levelRequirement", level).Set("_progressImage", Image("Charge", button))
            .Set("_overseeringTutorial", Overseer("OVERSEER_ABILITY", button.gameObject, Data.Section("TUTORIAL_ABILITY", TextPositionTutorial.BOTTOM).Set("_onCanvas", true)))
            .Set("_abilityCharged", Data.Clip("AbilityCharged", 1f)).Set("_abilityActivated", Data.Clip("AbilityUsed", 1f));
    }

    /// <summary>The food tooltips (one per food of an order: the plated food, then its steps' icons with arrows between), closed by a click.</summary>
    private static void Tooltip(GameObject hud)
    {
        var enabler = Go("Tooltip", hud, typeof(TooltipEnabler));
        var canvas = Go("Tooltips", enabler).Inactive();
        FoodTooltip Food(string name)
        {
            var tooltip = Go(name, canvas).Inactive();
            var food = Image("Food", tooltip.transform);
            // Five slots in the order Step1, Arrow1, Step2, Arrow2, Step3; arrows get the "Arrow"
            // sprite, steps none, and all start hidden.
            var steps = new[] { "Step1", "Arrow1", "Step2", "Arrow2", "Step3" }.Select(step => Image(step, tooltip.transform, step.StartsWith("Arrow") ? "Arrow" : null)).ToArray();
            foreach (var step in steps) step.gameObject.SetActive(false);
            return tooltip.AddComponent<FoodTooltip>().Set("_foodImage", food).Set("_instructions", steps);
        }
        // Two tooltips, matching the two foods of an order cloud.
        enabler.GetComponent<TooltipEnabler>().Set("_tooltipCanvas", canvas.transform).Set("_tooltips", new[] { Food("Food1"), Food("Food2") });
    }

    /// <summary>The music box: after its cooldown (its upgrade's tier) a click plays it; its looks per tier animate Reloading and Working.</summary>
    private static void MusicBox()
    {
        // At (4.5, -3.5), below the loop's right end.
        var box = Root("MusicBox", typeof(BoxCollider2D), typeof(Clickable)).At(4.5f, -3.5f);
        Tiers(box);
        var controller = new AnimatorController("MusicBox").AddState("Idle").AddTransition(null, "Working", a => a.GetBool("Working"))
            .AddTransition(null, "Reloading", a => a.GetBool("Reloading")).AddTransition(null, "Idle", a => !a.GetBool("Working") && !a.GetBool("Reloading"));
        // The true argument takes in inactive children too, so every tier's animator gets the same
        // controller.
        foreach (var animator in box.GetComponentsInChildren<Animator>(true)) animator.runtimeAnimatorController = controller;
        box.AddComponent<MusicBox>().Set("_musicBox", Data.Clip("MusicBox", 2f));
    }

    /// <summary>The hidden object "HOB_1", there in the levels that list its channel until it is found.</summary>
    private static void HiddenObject(Data data)
    {
        // At (-4.5, -3.5), mirroring the music box on the left.
        var hob = Root("HOB_1", typeof(BoxCollider2D), typeof(Clickable), typeof(SpriteRenderer)).At(-4.5f, -3.5f);
        hob.GetComponent<SpriteRenderer>().sprite = Sprite("HiddenObject");
        Tag(hob, data.HobChannel);
        // The first-find tutorial has no target object and advances on any click.
        hob.AddComponent<HiddenObject>().Set("_hiddenObjectName", "HOB_1").Set("_clickedClip", Data.Clip("HobFound", 1f))
            .Set("_firstHob", Overseer("OVERSEER_HOB", null, Data.Section("TUTORIAL_HOB", TextPositionTutorial.TOP).Set("_anyClick", true)));
    }

    /// <summary>Last, so that the level's dialogue starts once the kitchen, player and HUD have taken the loaded level.</summary>
    private static void Dialogue()
    {
        var dialogue = Root("Dialogue");
        GameObject Cloud(string name)
        {
            // Each cloud starts inactive, with a sprite named like the cloud and a text child.
            var cloud = Go(name, dialogue, typeof(Image)).Inactive();
            cloud.GetComponent<Image>().sprite = Sprite(name);
            Text("Text", cloud.transform);
            return cloud;
        }
        var skipper = Go("Skipper", dialogue, typeof(Image), typeof(DialogueSkipper)).Inactive();
        // Belmera's lines use the left cloud, Scott's the right; the skipper starts inactive.
        dialogue.AddComponent<DialogueManager>().Set("_leftDialogueCloud", Cloud("BelmeraSays")).Set("_rightDialogueCloud", Cloud("ScottSays"))
            .Set("_skipper", skipper.GetComponent<DialogueSkipper>());
    }
}

public static partial class Menus
{
    static partial void LevelMenus(Data data, List<Menu> menus)
    {
        // The gameplay menu covers the menus below it; the pause and level-end menus leave that
        // flag unset.
        menus.Add(Menu<GameplayMenu>("GameplayMenu", coversMenusBelow: true));
        var pause = Menu<PauseMenu>("PauseMenu").Set("_restartPrompt", "RESTART_PROMPT").Set("_levelSelectPrompt", "LEVEL_SELECT_PROMPT");
        // Each pause button calls its named PauseMenu method on the pause menu itself.
        Button("Resume", pause, pause, nameof(PauseMenu.OnBackPressed));
        Button("Restart", pause, pause, nameof(PauseMenu.Restart));
        Button("LevelSelect", pause, pause, nameof(PauseMenu.GoToLevelSelect));
        Button("Settings", pause, pause, nameof(PauseMenu.OpenSettings));
        Button("Help", pause, pause, nameof(PauseMenu.OpenHelpMenu));
        menus.Add(pause);
        var end = Menu<LevelEndMenu>("LevelEndMenu");
        // Lazy: the stars are made only when ToArray runs at the end of the chain below, after the
        // Restart and Back buttons and the background, header and earned texts.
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
