/*
 * Serializable record for one food: its code name, display alias, orderable flag, and a
 * FoodReference asset used as its identity. It also holds normal, overcooked and plated sprites, a
 * cost, a drink flag, and kitchen object channels listed as instructions. FoodDB searches lists of
 * these records by code name, alias or reference.
 */
using UnityEngine;

[System.Serializable]
public class Food
{
    [SerializeField] private string _alias;
    [SerializeField] private bool _orderable;


    [Space(10)]
    [SerializeField] private FoodReference _reference;


    [SerializeField] private string _codeName;

    [Space(10)] [SerializeField] private Sprite _sprite;
    [SerializeField] private Sprite _overcookedSprite;
    [SerializeField] private Sprite _platedSprite;

    [Space(10)] [SerializeField] private int _cost;
    [SerializeField] private bool _isDrink;

    [SerializeField] private KitchenObjectChannel[] _instructions;

    /// <summary>
    /// Sets only the code name and sprite; every other field keeps its default, so such a food is
    /// not orderable and has no alias.
    /// </summary>
    public Food(string name, Sprite sprite)
    {
        _codeName = name;
        _sprite = sprite;
    }

    public string CodeName
    {
        get => _codeName;
        set => _codeName = value;
    }

    public string Alias => _alias;

    public Sprite Sprite => _sprite;

    public Sprite OvercookedSprite => _overcookedSprite;

    public Sprite PlatedSprite => _platedSprite;

    public int Cost => _cost;

    public bool Orderable => _orderable;

    public FoodReference FoodReference => _reference;
    public bool IsDrink => _isDrink;

    public KitchenObjectChannel[] Instructions => _instructions;
}
