/// <summary>
/// Holds a food name with a premium cost and a bonus cost, both defaulting to zero; only the name
/// can change after construction.
/// </summary>
public class FoodInfo
{
    public string FoodName { get; set; }
    private readonly int _premiumCost;
    private readonly int _bonusCost;

    public int PremiumCost => _premiumCost;
    public int BonusCost => _bonusCost;

    public FoodInfo(string foodName, int premiumCost = 0, int bonusCost = 0)
    {
        FoodName = foodName;
        _premiumCost = premiumCost;
        _bonusCost = bonusCost;
    }
}
