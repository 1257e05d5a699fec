using System.Collections.Generic;
using System.Linq;
using RotaryHeart.Lib.SerializableDictionary;
using static Build;

/// <summary>The kitchen: the foods and the machines that turn one into another, the kitchen objects' channels and the upgrade tables' entries.</summary>
public partial class Data
{
    public FoodDB FoodDB;
    /// <summary>Per machinery type, the foods it makes: "oven" bakes, "man" (Scott's cutting board) cuts, "cheese" tops.</summary>
    public Dictionary<string, MachineryFoodRelation> Relations;
    /// <summary>Per kitchen object of the restaurant scene, its channel; a level lists the ones it uses.</summary>
    public Dictionary<string, KitchenObjectChannel> Channels;
    public KitchenObjectChannel CoinChannel;

    private void CreateKitchen()
    {
        FoodDB = Asset<FoodDB>("FoodDB").Set("_overCookedSprite", Sprite("Burnt")).Set("_platedOvercookedSprite", Sprite("Burnt")).Set("_foods", new[]
        {
            Food("dough", "Dough"), Food("vegetables", "Vegetables"), Food("dough_oven", "Pizza", FoodAlias.PIZZA, 10),
            Food("dough_oven_cheese", "CheesePizza", FoodAlias.CHEESE_PIZZA, 15), Food("vegetables_man", "Salad", FoodAlias.SALAD, 8),
            Food("soda", "Soda", FoodAlias.SODA, 5, true), Food("pepperoni", "PepperoniPizza", FoodAlias.PEPPERONI_PIZZA, 12),
        });
        Relations = new[] { "oven", "man", "cheese" }.ToDictionary(type => type, type => Asset<MachineryFoodRelation>(type)
            .Set("_processedFoodsArray", FoodDB.Foods.Select(f => f.CodeName).Where(f => f.EndsWith("_" + type))));
        Channels = new[] { "Dough", "Vegetables", "Oven", "CuttingBoard", "Cheese", "SodaMachine", "PizzaWarmer" }
            .ToDictionary(name => name, name => Asset<KitchenObjectChannel>(name).Set("_icons", new[] { Sprite(name + "Icon") }));
        CoinChannel = Asset<KitchenObjectChannel>("Coin");
        for (int r = 1; r <= Restaurants; r++) UpgradeTables[r - 1].Set("_table", Upgrades(r));
    }

    private static Food Food(string codeName, string sprite, FoodAlias alias = FoodAlias.NONE, int cost = 0, bool drink = false) =>
        new Food(codeName, Sprite(sprite)).Set("_alias", alias.ToString()).Set("_orderable", alias != FoodAlias.NONE).Set("_cost", cost)
            .Set("_isDrink", drink).Set("_platedSprite", alias == FoodAlias.NONE || drink ? null : Sprite(sprite + "Plated"));

    /// <summary>Every key the machines, tables and interior read, with tier 0 and one upgrade.</summary>
    private static SerializableDictionaryBase<string, UpgradeEntry> Upgrades(int r) => new SerializableDictionaryBase<string, UpgradeEntry>
    {
        ["CookingMachinery_oven_cookingTime_numOfStashes_numOfInstances"] = Upgrade("Oven", new[] { 3f, 1, 1 }, new[] { 2f, 2, 1 }),
        [$"CookingMachinery_man_cookingTime_numOfStashes_numOfInstances_{r}"] = Upgrade("CuttingBoard", new[] { 2f, 0, 1 }, new[] { 1f, 0, 1 }),
        ["ImmediateMachinery_cheese_cooldownTime"] = Upgrade("Cheese", new[] { 2f }, new[] { 1f }),
        ["GeneratorMachinery_soda_cookingTime_maxCount"] = Upgrade("SodaMachine", new[] { 2f, 2 }, new[] { 1f, 3 }),
        ["GeneratorMachinery_pepperoni_cookingTime_maxCount"] = Upgrade("PizzaWarmer", new[] { 3f, 2 }, new[] { 2f, 3 }),
        [$"Interior_Tables_bonusTip_{r}"] = Upgrade("Tables", new[] { 2f }, new[] { 5f }),
        [$"Interior_Restaurant_bonusWaitTime_{r}"] = Upgrade("Restaurant", new[] { 0f }, new[] { 5f }),
    };

    private static UpgradeEntry Upgrade(string name, params float[][] tiers) => new UpgradeEntry()
        .Set("_upgradeTiers", tiers.Select((values, i) => new UpgradeTier { Price = 50 * i }.Set("_collection", values)))
        .Set("_graphics", tiers.Select((_, i) => Sprite($"{name}Tier{i}")));
}
