using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using static Build;
using static FoodAlias;

public partial class Data
{
    /// <summary>Per restaurant (0 to 3), its levels "Level 1" to "Level 12".</summary>
    public List<List<LevelConfig>> Levels;

    partial void CreateLevels()
    {
        CreateKitchen();
        Levels = Enumerable.Range(1, Restaurants).Select(r => Enumerable.Range(1, 12).Select(l => Level(r, l)).ToList()).ToList();
    }

    /// <summary>Four customers at two tables, a rich uncle last; the first level of a restaurant opens with two lines of dialogue.</summary>
    private LevelConfig Level(int restaurant, int level) => Asset<LevelConfig>($"Level {level}")
        .Set("_restaurantSceneName", $"Restaurant{restaurant}").Set("_starRequirements", new[] { 20, 40, 60 })
        .Set("_levelDuration", 60 + 10 * level).Set("_numOfTables", RestaurantScene.Tables).Set("_kitchenObjects", Channels.Values)
        .Set("_customerOrders", new[]
        {
            Order(0, 1, CustomerType.REGULAR, PIZZA), Order(1, 2, CustomerType.REGULAR, SALAD, SODA),
            Order(0, 3, CustomerType.REGULAR, CHEESE_PIZZA), Order(1, 4, CustomerType.RICH_UNCLE, PEPPERONI_PIZZA, SODA),
        })
        .Set("_dialogue", level > 1 ? new DialogueLine[0] : new[] { Line("DIALOGUE_1", TextPositionDialogue.LEFT), Line("DIALOGUE_2", TextPositionDialogue.RIGHT) })
        .Set("_tutorial", new TutorialSection[0]).Set("_metaTutorial", new TutorialShopSection[0]);

    private static CustomerOrder Order(int table, float arrival, CustomerType type, params FoodAlias[] foods) =>
        ((CustomerOrder)RuntimeHelpers.GetUninitializedObject(typeof(CustomerOrder)))
        .Set("_tableNumber", table).Set("_arrivalTime", arrival).Set("_type", type).Set("_foodList", foods);

    private static DialogueLine Line(string key, TextPositionDialogue position) => new DialogueLine().Set("_lineKey", key).Set("_textPosition", position);
}
