using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using static Build;
using static CustomerType;
using static FoodAlias;

public partial class Data
{
    /// <summary>Per restaurant (0 to 3), its levels "Level 1" to "Level 12".</summary>
    public List<List<LevelConfig>> Levels;

    /// <summary>The levels with in-level jobs of their own: the tutorial's, the customer types' (in restaurant 1 with the hidden object), the abilities'.</summary>
    public const int TutorialLevel = 3, TypesLevel = 4, AbilitiesLevel = 5;

    partial void CreateLevels()
    {
        CreateKitchen();
        Levels = Enumerable.Range(1, Restaurants).Select(r => Enumerable.Range(1, 12).Select(l => Level(r, l)).ToList()).ToList();
    }

    /// <summary>Two tables; the first level of a restaurant opens with two lines of dialogue.</summary>
    private LevelConfig Level(int restaurant, int level) => Asset<LevelConfig>($"Level {level}")
        .Set("_restaurantSceneName", $"Restaurant{restaurant}").Set("_starRequirements", new[] { 20, 40, 60 })
        .Set("_levelDuration", 60 + 10 * level).Set("_numOfTables", RestaurantScene.Tables)
        .Set("_kitchenObjects", restaurant == 1 && level == TypesLevel ? Channels.Values.Append(HobChannel) : Channels.Values)
        .Set("_customerOrders", Orders(level))
        .Set("_dialogue", level > 1 ? new DialogueLine[0] : new[] { Line("DIALOGUE_1", TextPositionDialogue.LEFT), Line("DIALOGUE_2", TextPositionDialogue.RIGHT) })
        .Set("_tutorial", level == TutorialLevel ? Tutorial() : new TutorialSection[0]).Set("_metaTutorial", new TutorialShopSection[0]);

    /// <summary>By default four customers, a rich uncle last; the types' level a grump beside an airhead, then a comedian of two sodas beside a rich uncle;
    /// the abilities' level soda drinkers and a pizza eater, then a rich uncle.</summary>
    private static CustomerOrder[] Orders(int level) => level switch
    {
        TutorialLevel => new[] { Order(0, 1, REGULAR, PIZZA), Order(1, 1, REGULAR, SALAD) },
        TypesLevel => new[] { Order(0, 1, GRUMP, SODA), Order(1, 1, AIRHEAD, SODA), Order(0, 2, COMEDIAN, SODA, SODA), Order(1, 2, RICH_UNCLE, SODA, PIZZA) },
        AbilitiesLevel => new[] { Order(0, 1, REGULAR, SODA), Order(1, 1, REGULAR, SODA), Order(0, 2, REGULAR, SODA), Order(1, 2, REGULAR, PIZZA), Order(0, 3, RICH_UNCLE, SODA, PIZZA) },
        _ => new[] { Order(0, 1, REGULAR, PIZZA), Order(1, 2, REGULAR, SALAD, SODA), Order(0, 3, REGULAR, CHEESE_PIZZA), Order(1, 4, RICH_UNCLE, PEPPERONI_PIZZA, SODA) },
    };

    /// <summary>The tutorial level's sections: take dough (a click on the marker), hold table 1's order (its tooltip), cancel a walk (a right click), then any click.</summary>
    private TutorialSection[] Tutorial() => new[]
    {
        Section("TUTORIAL_DOUGH", TextPositionTutorial.TOP, Channels["Dough"]),
        Section("TUTORIAL_ORDER", TextPositionTutorial.BOTTOM, Channels["Order"]).Set("_waitForTooltip", true).Set("_waitBeforeShow", 3f),
        Section("TUTORIAL_CANCEL", TextPositionTutorial.TOP).Set("_waitForCancel", true),
        Section("TUTORIAL_SERVE", TextPositionTutorial.BOTTOM).Set("_anyClick", true),
    };

    /// <summary>A tutorial section: its text, and the kitchen object (by channel and index) its marker points at.</summary>
    public static TutorialSection Section(string key, TextPositionTutorial position, KitchenObjectChannel at = null, int index = 0) =>
        new TutorialSection().Set("_tutorialKey", key).Set("_tutorialTextPosition", position).Set("_kitchenObjectReference", at).Set("_index", index);

    private static CustomerOrder Order(int table, float arrival, CustomerType type, params FoodAlias[] foods) =>
        ((CustomerOrder)RuntimeHelpers.GetUninitializedObject(typeof(CustomerOrder)))
        .Set("_tableNumber", table).Set("_arrivalTime", arrival).Set("_type", type).Set("_foodList", foods);

    private static DialogueLine Line(string key, TextPositionDialogue position) => new DialogueLine().Set("_lineKey", key).Set("_textPosition", position);
}
