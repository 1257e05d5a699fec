/// <summary>
/// Food identifiers, with NONE as the default value 0.
/// </summary>
public enum FoodAlias
{
    NONE,
    DOUGH,
    PIZZA,
    CHEESE_PIZZA,
    PEPPERONI_PIZZA,
    SALAD,
    SODA
}
