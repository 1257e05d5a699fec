/*
 * Serializable list of Food records addressed by code name, with a copy constructor, a membership
 * test, removal of the first match, and an indexer that reads or renames entries.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class FoodList
{
    [UnityEngine.SerializeField] private List<Food> _foods = new List<Food>();

    public FoodList(FoodList foodList)
    {
        // Copies the list but not the Food objects, so renaming through the indexer also renames
        // the same food in the source list.
        _foods = new List<Food>(foodList.Foods);
    }

    public List<Food> Foods => _foods;
    
    public int Count => _foods.Count;

    public bool Contains(string foodName)
    {
        return _foods.Find(f => f.CodeName == foodName) != null;
    }

    public void Remove(string food)
    {
        _foods.Remove(_foods.Find(f => f.CodeName == food));
    }

    public string this[int i]
    {
        get => _foods[i].CodeName;
        set => _foods[i].CodeName = value;
    }
}
