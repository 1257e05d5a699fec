/*
 * Owns a level's score and its end-of-game flow. When DialogueManager reports dialogue state, it
 * stores the config, and once no dialogue is playing it configures CustomerManager, gives the food
 * database to every FoodView, initialises abilities and resets the score. ModifyScore reports the
 * score against the top star requirement and finishes the game once the last customer count is
 * zero and the tables are empty. FinishGame tips customers with no food left, waits, shows the end
 * menu and stops time. UpdateGameData turns the score into a star index, advances progress in the
 * active profile and adds the score to the balance.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class GameManager : SceneSingleton<GameManager>
{
    [SerializeField] private LevelConfig _defaultLevelConfig;
    [SerializeField] private float _waitForEndScreen = 1.5f;
    [SerializeField] private FoodDB _foodDatabase;
    [SerializeField] private RestaurantUpgradeTable _restaurantUpgradeTable;

    public FoodDB FoodDB => _foodDatabase;
    public RestaurantUpgradeTable RestaurantUpgradeTable => _restaurantUpgradeTable;

    public int Score { get; private set; }

    public BaseLevelConfig Config => _config;

    private BaseLevelConfig _config;
    private Ability[] _abilities;
    /// <summary>
    /// Holds the last value from OnNumberOfCustomersChanged; it is 0 until the first event.
    /// </summary>
    private int _customersToCome;

    public static event Action<int, int> OnScoreChanged;
    public static event Action OnGameEnded;

    private void InitOtherGameObjects()
    {
        SceneSingleton<CustomerManager>.I.SetLevelConfig(_config);

        foreach (var f in FindObjectsOfType<FoodView>(true))
        {
            f.SetFoodDB(_foodDatabase);
        }

        _abilities = FindObjectsOfType<Ability>();

        foreach (var a in _abilities)
        {
            a.Init();
        }

        Score = 0;

        // Time scale is restored only when no PauseMenu instance is available.
        if(!Menu<PauseMenu>.I)
            Time.timeScale = 1;
    }

    public void ModifyScore(int addAmount)
    {
        Score += addAmount;

        // The last star requirement is sent as the maximum; e.g. requirements {100, 200, 300}
        // report 300.
        OnScoreChanged?.Invoke(Score, _config.StarRequirements[_config.StarRequirements.Length - 1]);

        // A score change ends the game only once _customersToCome has reached 0 and all tables are
        // empty.
        if(_customersToCome == 0)
            if(SceneSingleton<CustomerManager>.I.TablesEmpty)
                FinishGame();
    }

    public void AddAbilityPoints(int points)
    {
        foreach (var a in _abilities)
        {
            a.AddPoints(points);
        }
    }

    public void FinishGame()
    {
        StartCoroutine(EndGameSequence());
    }

    private IEnumerator EndGameSequence()
    {
        // Customers whose order has no food left get a tip; the query is evaluated during the
        // loop.
        var waitCustomers = SceneSingleton<CustomerManager>.I.Customers.Where(c => c.Occupied && c.CurOrder != null && c.CurOrder.FoodOrderCount() == 0);

        foreach (var c in waitCustomers)
        {
            c.Tip();
        }

        yield return new WaitForSeconds(_waitForEndScreen);

        OnGameEnded?.Invoke();
        SimpleMenu<LevelEndMenu>.Show();
        // Time scale 0 freezes scaled time after the wait above has finished, and
        // StopAllCoroutines also ends this component's other coroutines.
        Time.timeScale = 0;

        StopAllCoroutines();
    }

    public void UpdateGameData()
    {
        // LastOrDefault picks the last reached entry in array order; e.g. {100, 200, 300} with a
        // score of 250 gives 200 and index 1. With no entry reached it returns 0, whose IndexOf is
        // -1 unless 0 is listed.
        var stars = _config.StarRequirements.Where(req => req <= Score).LastOrDefault();
        var index = Array.IndexOf(_config.StarRequirements, stars);
        // An index of 0 with the score below the first requirement means no star was earned, so it
        // becomes -1.
        index = (index == 0 && Score < _config.StarRequirements[0]) ? -1 : index;

        if (index != -1)
        {
            int restaurantIndex = 0;
            int levelIndex = 0;

            try
            {
                // The restaurant index is the last character of the scene name, and the level
                // index is the last space-separated word of the config name. On a parse failure,
                // the error is logged and any index not yet parsed stays 0.
                restaurantIndex = int.Parse(_config.RestaurantSceneName.Last().ToString());
                levelIndex = int.Parse(_config.name.Split(' ').Last());
            }
            catch
            {
                Debug.LogErrorFormat("{0} or {1} doesn't have an index at the end.", _config.RestaurantSceneName, _config.name);
            }

            var currLevel = ProfileManager.GetDataFromActiveProfile("current_level");
            var currRest = ProfileManager.GetDataFromActiveProfile("current_restaurant");

            float availabeRest = ProfileManager.GetDataFromActiveProfile("available_restaurants").Value;

            // The global level number is (restaurant - 1) * MAX_LEVEL + level, and current_level
            // advances only when that number is exactly one past the stored value; e.g. with a
            // MAX_LEVEL of 10, restaurant 2 level 3 gives 13 and needs current_level 12.
            if (((restaurantIndex - 1) * GameConstants.MAX_LEVEL) + levelIndex == currLevel + 1)
            {
                ProfileManager.SaveDataToActiveProfile("current_level", currLevel.Value + 1);
            }

            // Finishing the last level of the highest unlocked restaurant unlocks one more and
            // stores restaurantIndex as current_restaurant.
            if (levelIndex == GameConstants.MAX_LEVEL 
                && availabeRest == restaurantIndex /* This last one may be good to check if the player is playing in order.*/)
            {
                ProfileManager.SaveDataToActiveProfile("available_restaurants", availabeRest + 1);
                ProfileManager.SaveDataToActiveProfile("current_restaurant", restaurantIndex); // Select the next restaurant
            }

            // Profile level entries are zero-based, hence the -1 on both indices.
            var currData = ProfileManager.I.GetActiveProfile().LevelScoreDataCollection.FirstOrDefault(ld =>
                ld.Restaurant == restaurantIndex - 1 && ld.Level == levelIndex - 1);

            // If I don't do this check, changing the restaurant will override data to 0
            if (currData.Stars < index)
                ProfileManager.SaveLevelDataToActiveProfile(restaurantIndex - 1, levelIndex - 1, index);
        }

        // The balance gains the score whether or not a star was earned; then the profile is saved
        // and the score cleared.
        var balance = ProfileManager.GetDataFromActiveProfile("Balance");
        ProfileManager.SaveDataToActiveProfile("Balance", (int)balance.Value + Score);

        ProfileManager.I.SaveActiveProfile();

        Score = 0;
    }

    private void OnEnable()
    {
        DialogueManager.OnDialogueStateChanged += CheckWaitingForDialogue;
        CustomerManager.OnNumberOfCustomersChanged += UpdateCustomersToComeCounter;
    }

    private void UpdateCustomersToComeCounter(int counter)
    {
        _customersToCome = counter;
    }

    /// <summary>
    /// Receives true at dialogue start and false at its end or when there is none, so the other
    /// objects are initialised once dialogue is over.
    /// </summary>
    private void CheckWaitingForDialogue(bool waitForDialogue, BaseLevelConfig config)
    {
        _config = config;
        if (!waitForDialogue)
            InitOtherGameObjects();
    }

    private void OnDisable()
    {
        CustomerManager.OnNumberOfCustomersChanged -= UpdateCustomersToComeCounter;
        DialogueManager.OnDialogueStateChanged -= CheckWaitingForDialogue;
    }
    protected override void Init() { }
}
