/// <summary>
/// Gathers shared string keys, suffix tags and two integer caps in one static class so that other
/// code can refer to them by name.
/// </summary>
public static class GameConstants
{
    public const string RESTAURANTS_AVAILABLE = "available_restaurants";
    public const string RESTAURANT_PREFIX = "Restaurant";
    public const string BALANCE = "Balance";
    public const string TUTORIAL = "tutorial";

    public const string CURRENT_RESTAURANT = "current_restaurant";
    public const string CURRENT_LEVEL = "current_level";

    /// <summary>
    /// Const values are copied into callers when they are compiled, so changing these requires
    /// rebuilding every caller.
    /// </summary>
    public const int MAX_LEVEL = 12;
    public const int MAX_RESTAURANT = 4;

    public const string OVERCOOK_TAG = "_overcooked";
    public const string CUSTOMERS_SERVED = "cust_serv";
    public const string CUSTOMERS_GREEN_SERVED = "cust_serv_green";
    public const string TIMER = "timer";
}
