/*
 * Lookup table of Food records, searched linearly by code name, alias string or FoodReference;
 * each lookup returns the first match in list order. An alias ties a food to the FoodAlias enum by
 * member name, so enum-based lookups find a food only when its alias text equals that name.
 * GetFoodGraphics also serves overcooked variants by removing a suffix from the code name.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class FoodDB : ScriptableObject
{
    /// <summary>
    /// All orderable food aliases.
    /// </summary>
    public List<string> OrderableAliases => _foods.Where(f => f.Orderable).Select(f => f.Alias).ToList();

    [SerializeField] private Sprite _overCookedSprite;
    [SerializeField] private Sprite _platedOvercookedSprite;

    [SerializeField] private List<Food> _foods; //           Food code names

    public List<Food> Foods
    {
        get => _foods;
        set => _foods = value;
    }

    /// <summary>
    /// Replaces any previous list with one Food per code name, in input order, using the matching
    /// sprite or null when the collection has none; duplicate names produce duplicate entries.
    /// </summary>
    public void Init(List<string> foodCodeNames, Dictionary<string, Sprite> _spriteCollection)
    {
        _foods = new List<Food>();
        foreach (var codeName in foodCodeNames)
        {
            if (_spriteCollection.ContainsKey(codeName))
            {
                _foods.Add(new Food(codeName, _spriteCollection[codeName]));
            }
            else
            {
                _foods.Add(new Food(codeName, null));
            }
        }
    }

    public Sprite GetFoodGraphics(string foodCodeName, bool plated = false)
    {
        Food food;

        // Example: "bread_overcooked" looks up "bread"; that food's own overcooked sprite wins,
        // otherwise the shared plated or unplated overcooked sprite is used, depending on plated.
        if (foodCodeName.Contains("_overcooked"))
        {
            food = _foods.FirstOrDefault(f => f.CodeName == foodCodeName.Replace("_overcooked", ""));
            if (food != null)
                return plated
                    ? (food.OvercookedSprite != null ? food.OvercookedSprite : _platedOvercookedSprite)
                    : (food.OvercookedSprite != null ? food.OvercookedSprite : _overCookedSprite);
        }
        else
        {
            food = _foods.FirstOrDefault(f => f.CodeName == foodCodeName);
            // A plated request falls back to the normal sprite when the food has no plated sprite;
            // an unknown code name reaches the null return below.
            if (food != null)
                return plated && food.PlatedSprite != null ? food.PlatedSprite : food.Sprite;
        }

        return null;
    }

    public Food FindFood(FoodAlias alias)
    {
        return _foods.FirstOrDefault(f => f.Alias == alias.ToString());
    }

    public Food FindFood(FoodReference reference)
    {
        return _foods.FirstOrDefault(f => f.FoodReference == reference);
    }

    public Food FindFood(string codeName)
    {
        return _foods.FirstOrDefault(f => f.CodeName == codeName);
    }

    /// <summary>
    /// Searches the level food collections for the given food codename and returns its alias.
    /// </summary>
    public FoodAlias GetAlias(string codeName)
    {
        var foodFrame = _foods.FirstOrDefault(f => f.CodeName == codeName);
        var alias = foodFrame?.Alias;
        // A missing food or an empty alias yields NONE; otherwise the alias text must be a
        // FoodAlias member name, because Enum.Parse throws on anything else.
        if (string.IsNullOrEmpty(alias))
            return FoodAlias.NONE;
        return (FoodAlias) System.Enum.Parse(typeof(FoodAlias), alias);
    }

    /// <summary>
    /// Returns true if the given food exists and is orderable.
    /// </summary>
    public bool IsOrderable(string codeName)
    {
        Food food = FindFood(codeName);

        return food != null && food.Orderable;
    }

    public string GetName(FoodAlias alias)
    {
        // This lookup and the GetName/GetCost lookups below read the match directly, so the food
        // must be present in the list.
        return _foods.FirstOrDefault(f => f.Alias == alias.ToString()).CodeName;
    }

    public int GetCost(FoodAlias alias)
    {
        return _foods.FirstOrDefault(f => f.Alias == alias.ToString()).Cost;
    }

    public string GetName(FoodReference reference)
    {
        return _foods.FirstOrDefault(f => f.FoodReference == reference).CodeName;
    }

    public int GetCost(FoodReference reference)
    {
        return _foods.FirstOrDefault(f => f.FoodReference == reference).Cost;
    }

    public int GetCost(string codeName)
    {
        return _foods.FirstOrDefault(f => f.CodeName == codeName).Cost;
    }
}
