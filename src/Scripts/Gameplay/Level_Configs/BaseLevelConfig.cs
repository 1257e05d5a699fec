/*
 * Abstract level settings asset holding shared tuning values: player speed, carry limit, duration,
 * score cap, table count, star thresholds and scene name. It also lists kitchen object channels,
 * dialogue and tutorial sections. Customer orders are reached only through abstract members, so
 * each subclass stores them its own way. Callers can sort the orders, read them by index below
 * CustomerOrderCount, take their arrival timings, and collect the distinct foods they contain.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public abstract class BaseLevelConfig : ScriptableObject
{
    [SerializeField] private float _playerMovementSpeed = 5.0f;
    [SerializeField] private int   _playerFoodHolderLimit = 2;
    [SerializeField] private float _levelDuration = 300;

    /// <summary>
    /// The default array holds three zeros, one threshold per star.
    /// </summary>
    [Header("This should be always the size of 3")] [SerializeField]
    private int[] _starRequirements = new int[3];

    [SerializeField] private string _restaurantSceneName;

    [SerializeField] private int _maxScore = 300;
    [SerializeField] private int _numOfTables = 5;

    [SerializeField] List<KitchenObjectChannel> _kitchenObjects;
    [SerializeField] private bool _shouldDisableAbilities;
    [SerializeField] List<DialogueLine> _dialogue;
    [SerializeField] List<TutorialSection> _tutorial;
    [SerializeField] List<TutorialShopSection> _metaTutorial;

    public float PlayerMovementSpeed => _playerMovementSpeed;

    public int PlayerFoodHolderLimit => _playerFoodHolderLimit;

    public float LevelDuration => _levelDuration;
    public int[] StarRequirements => _starRequirements;

    public List<KitchenObjectChannel> KitchenObjects => _kitchenObjects;

    public string RestaurantSceneName => _restaurantSceneName;

    public int NumOfTables => _numOfTables;

    public bool ShouldDisableAbilities => _shouldDisableAbilities;

    public List<TutorialSection> Tutorial => _tutorial;
    public List<TutorialShopSection> MetaTutorial => _metaTutorial;
    public abstract BaseCustomerOrder GetOrder(int j);
    public abstract int CustomerOrderCount();
    /// <summary>
    /// Dialogue controller calls this for each level specific dialogue
    /// </summary>
    public List<DialogueLine> Dialogue => _dialogue;
    public int MaxScore => _maxScore;
    public abstract void SortOrders();
    public abstract float[] GetOrderTimings();
    /// <summary>
    /// Adds into the caller's set instead of returning a new one, so foods from several calls can
    /// gather in one set.
    /// </summary>
    public abstract void GetUniqueFoodInOrders(HashSet<string> possibleFoodInOrders);
}
