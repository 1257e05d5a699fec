/*
 * A container that holds one cooked food for a machine type and trades it with the player's slots
 * when reached. A reach takes the food into the player's hands if there is room. Otherwise it
 * places a matching food from the hands into this stash or, if this one is full, into another
 * empty stash of the same type. All stashes register in a static list in Awake so any stash can
 * find another. The reach handler is attached only while enabled, so stashes the machine
 * deactivates ignore the player.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FoodStash : Container
{
    /// <summary>
    /// Shared by every stash in the scene and filled in Awake.
    /// </summary>
    static List<FoodStash> _allStashes = new List<FoodStash>();

    [SerializeField] string _machineryType;

    FoodInfo _food;
    public bool FoodStashed { get; private set; } = false;
    FoodView _graphics;

    private void TakeFromStash()
    {
        _food = null;
        FoodStashed = false;
        _graphics.SetView(null);
    }

    public void FillStash(in FoodInfo food)
    {
        _food = food;
        FoodStashed = true;
        _graphics.SetView(_food.FoodName);
    }

    protected override void Awake()
    {
        base.Awake();

        _graphics = this.GetComponentInChildren<FoodView>();

        _allStashes.Add(this);
    }

    private void OnEnable()
    {
        this.Reachable.OnPlayerReached += ProcessFoodStashing;
    }

    /// <summary>
    /// Serving wins over storing: a filled stash with room in the player's hands always gives its
    /// food first.
    /// </summary>
    public void ProcessFoodStashing()
    {
        //stash -> hand
        if (FoodStashed && !SceneSingleton<PlayerSlots>.I.Full)
        {
            PassFood(_food);
            TakeFromStash();
        }
        //hand -> stash
        else if (!SceneSingleton<PlayerSlots>.I.Empty)
        {
            if (!FoodStashed)
            {
                PlaceIntoAnEmptyStash(this);
            }
            else
            {
                //Try finding another empty stash
                var emptyStash = _allStashes.Where(s => s._machineryType == this._machineryType)
                                .FirstOrDefault(s => s.FoodStashed == false);
                if (emptyStash != null)
                    PlaceIntoAnEmptyStash(emptyStash);
            }
        }
    }

    /// <summary>
    /// Matches by substring: a slot's food qualifies when its name contains this stash's machinery
    /// type. The most recently taken slot is tried first, then the other slots in index order, and
    /// at most one food is moved.
    /// </summary>
    void PlaceIntoAnEmptyStash(FoodStash stash)
    {
        if (SceneSingleton<PlayerSlots>.I[SceneSingleton<PlayerSlots>.I.LastFoodSlotTaken] != null &&
            SceneSingleton<PlayerSlots>.I[SceneSingleton<PlayerSlots>.I.LastFoodSlotTaken].FoodName.Contains(_machineryType))
        {
            var food = SceneSingleton<PlayerSlots>.I[SceneSingleton<PlayerSlots>.I.LastFoodSlotTaken];
            stash.FillStash(food);
            SceneSingleton<PlayerSlots>.I.EmptySlot(SceneSingleton<PlayerSlots>.I.LastFoodSlotTaken);
            return;
        }

        for (int i = 0; i < SceneSingleton<PlayerSlots>.I.Length; i++)
        {
            if (i != SceneSingleton<PlayerSlots>.I.LastFoodSlotTaken &&
                SceneSingleton<PlayerSlots>.I[i] != null &&
                SceneSingleton<PlayerSlots>.I[i].FoodName.Contains(_machineryType))
            {
                var food = SceneSingleton<PlayerSlots>.I[i];
                stash.FillStash(food);
                SceneSingleton<PlayerSlots>.I.EmptySlot(i);
                break;
            }
        }
    }

    private void OnDestroy()
    {
        _allStashes.Clear();
    }

    private void OnDisable()
    {
        this.Reachable.OnPlayerReached -= ProcessFoodStashing;
    }
}
