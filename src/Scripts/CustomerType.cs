/// <summary>
/// Customer kinds; NORMAL is an alias sharing REGULAR's value 0.
/// </summary>
public enum CustomerType
{
    REGULAR,
    RICH_UNCLE,
    GRUMP,
    AIRHEAD,
    COMEDIAN,
    NORMAL = REGULAR
}
