using System.Collections.Generic;
using System.Linq;
using RotaryHeart.Lib.SerializableDictionary;
using UnityEngine;
using static Build;

/// <summary>The kitchen: the foods and the machines that turn one into another, the kitchen objects' channels and the upgrade tables' entries.</summary>
public partial class Data
{
    public FoodDB FoodDB;
    /// <summary>Per machinery type, the foods it makes: "oven" bakes, "man" (Scott's cutting board) cuts, "cheese" tops.</summary>
    public Dictionary<string, MachineryFoodRelation> Relations;
    /// <summary>Per kitchen object of the restaurant scene (and "Order", the tables' order clouds for tutorials), its channel; a level lists the ones it uses.</summary>
    public Dictionary<string, KitchenObjectChannel> Channels;
    public KitchenObjectChannel CoinChannel;
    /// <summary>The hidden object's channel: a level that lists it has the hidden object.</summary>
    public KitchenObjectChannel HobChannel;

    private void CreateKitchen()
    {
        Channels = new[] { "Dough", "Vegetables", "Oven", "CuttingBoard", "Cheese", "SodaMachine", "PizzaWarmer", "Order" }
            .ToDictionary(name => name, name => Asset<KitchenObjectChannel>(name).Set("_icons", new[] { Sprite(name + "Icon") }));
        HobChannel = Asset<KitchenObjectChannel>("HOB_1");
        FoodDB = Asset<FoodDB>("FoodDB").Set("_overCookedSprite", Sprite("Burnt")).Set("_platedOvercookedSprite", Sprite("Burnt")).Set("_foods", new[]
        {
            Food("dough", "Dough"), Food("vegetables", "Vegetables"), Food("dough_oven", "Pizza", FoodAlias.PIZZA, 10, steps: "Dough Oven"),
            Food("dough_oven_cheese", "CheesePizza", FoodAlias.CHEESE_PIZZA, 15, steps: "Dough Oven Cheese"),
            Food("vegetables_man", "Salad", FoodAlias.SALAD, 8, steps: "Vegetables CuttingBoard"), Food("soda", "Soda", FoodAlias.SODA, 5, true, "SodaMachine"),
            Food("pepperoni", "PepperoniPizza", FoodAlias.PEPPERONI_PIZZA, 12, steps: "PizzaWarmer"),
        });
        Relations = new[] { "oven", "man", "cheese" }.ToDictionary(type => type, type => Asset<MachineryFoodRelation>(type)
            .Set("_processedFoodsArray", FoodDB.Foods.Select(f => f.CodeName).Where(f => f.EndsWith("_" + type))));
        CoinChannel = Asset<KitchenObjectChannel>("Coin");
        for (int r = 1; r <= Restaurants; r++) UpgradeTables[r - 1].Set("_table", Upgrades(r));
    }

    /// <summary>A food; its steps name the kitchen objects whose icons its tooltip shows.</summary>
    private Food Food(string codeName, string sprite, FoodAlias alias = FoodAlias.NONE, int cost = 0, bool drink = false, string steps = "") =>
        new Food(codeName, Sprite(sprite)).Set("_alias", alias.ToString()).Set("_orderable", alias != FoodAlias.NONE).Set("_cost", cost)
            .Set("_isDrink", drink).Set("_platedSprite", alias == FoodAlias.NONE || drink ? null : Sprite(sprite + "Plated"))
            .Set("_instructions", steps.Split(' ', System.StringSplitOptions.RemoveEmptyEntries).Select(step => Channels[step]));

    /// <summary>Every key the machines, tables and interior read, with tier 0 and one upgrade; the keys every restaurant shares come first, as the shop pairs them with the profile's values in that order.</summary>
    private static SerializableDictionaryBase<string, UpgradeEntry> Upgrades(int r) => new SerializableDictionaryBase<string, UpgradeEntry>
    {
        ["CookingMachinery_oven_cookingTime_numOfStashes_numOfInstances"] = Upgrade("Oven", Machine, new[] { 3f, 1, 1 }, new[] { 2f, 2, 1 }),
        ["ImmediateMachinery_cheese_cooldownTime"] = Upgrade("Cheese", new[] { "UPGRADE_COOLDOWN" }, new[] { 2f }, new[] { 1f }),
        ["GeneratorMachinery_soda_cookingTime_maxCount"] = Upgrade("SodaMachine", Generator, new[] { 2f, 2 }, new[] { 1f, 3 }),
        ["GeneratorMachinery_pepperoni_cookingTime_maxCount"] = Upgrade("PizzaWarmer", Generator, new[] { 3f, 2 }, new[] { 2f, 3 }),
        [$"CookingMachinery_man_cookingTime_numOfStashes_numOfInstances_{r}"] = Upgrade("CuttingBoard", Machine, new[] { 2f, 0, 1 }, new[] { 1f, 0, 1 }),
        [$"Interior_Tables_bonusTip_{r}"] = Upgrade("Tables", new[] { "UPGRADE_TIP" }, new[] { 2f }, new[] { 5f }),
        [$"Interior_Restaurant_bonusWaitTime_{r}"] = Upgrade("Restaurant", new[] { "UPGRADE_PATIENCE" }, new[] { 0f }, new[] { 5f }).Require(2),
        [$"Interior_MusicBox_powerupDuration_{r}"] = Upgrade("MusicBox", new[] { "UPGRADE_COOLDOWN" }, new[] { 10f }, new[] { 5f }).Require(2),
    };

    private static readonly string[] Machine = { "UPGRADE_COOKING_TIME", "UPGRADE_STASHES", "UPGRADE_MACHINES" };
    private static readonly string[] Generator = { "UPGRADE_COOKING_TIME", "UPGRADE_MAX_COUNT" };

    private static UpgradeEntry Upgrade(string name, string[] descriptions, params float[][] tiers) => new UpgradeEntry()
        .Set("_nameLocalKey", "UPGRADE_" + name.ToUpperInvariant()).Set("_descriptionLocalKey", descriptions).Set("_descIcons", new Sprite[0])
        .Set("_disableInfoViews", new List<int>())
        .Set("_upgradeTiers", tiers.Select((values, i) => new UpgradeTier { Price = 20 * i }.Set("_collection", values)))
        .Set("_graphics", tiers.Select((_, i) => Sprite($"{name}Tier{i}")));
}

internal static class UpgradeEntryData
{
    /// <summary>The level (of its restaurant, from 0) from which the shop lists the upgrade.</summary>
    public static UpgradeEntry Require(this UpgradeEntry entry, int level)
    {
        entry.UpgradeTiers[0].LevelRequirement = level;
        return entry;
    }
}
