/*
 * Holds a serialized list of processed food names as a ScriptableObject; Init fills it and
 * FoodExists tests membership by exact, case-sensitive string match.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MachineryFoodRelation : ScriptableObject
{
    [SerializeField] private List<string> _processedFoodsArray;

    public List<string> ProcessedFoods
    {
        get => _processedFoodsArray;
        set => _processedFoodsArray = value;
    }

    public void Init(List<string> source)
    {
        // Copies the source list, so later changes to the caller's list don't show up here.
        _processedFoodsArray = new List<string>(source);
    }

    public bool FoodExists(string processedFood)
    {
        return _processedFoodsArray.Contains(processedFood);
    }
}
