/*
 * Holds the player's carried food in a fixed-size array of FoodInfo. A null entry is an empty
 * slot. The array is created, sized by the level config, only when Loader.OnLoaded fires, so no
 * member may be used before then. Writing through the indexer updates that slot's view, plays the
 * gather sound for non-null food, and raises OnPlayerSlotsChanged; the player's hand pose listens
 * to that event. Other helpers find a free slot, find food by name, or clear a slot, with trashing
 * preferring overcooked food.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerSlots : SceneSingleton<PlayerSlots>
{
    #region COMPONENTS
    [SerializeField] private AudioClip _gatherClip;
    [SerializeField] private List<FoodView> _views;
    private FoodInfo[] _container;
    private BaseLevelConfig _config;
    #endregion

    #region PROPERTIES
    public int LastFoodSlotTaken
    {
        get; private set;
    }
    /// <summary>
    /// On a zero-length array, Full and Empty are both true.
    /// </summary>
    public bool Full => _container.All(food => food != null);
    public bool Empty => _container.All(food => food == null);
    public int Length => _container.Length;
    #endregion
    public FoodInfo this[int i]
    {
        get => _container[i];
        set
        {
            // An index of -1, the "no free slot" result of GetFreeSlot, is ignored. That result
            // can therefore be passed in directly.
            if (i == -1) return;

            _container[i] = value;
            if (_container[i] != null)
            {
                SceneSingleton<SoundManager>.I.PlaySound(_gatherClip);
                _views[i].SetView(_container[i].FoodName);
                // Child 0 of the view is shown only for food with a nonzero PremiumCost.
                _views[i].transform.GetChild(0).gameObject.SetActive(_container[i].PremiumCost != 0);
                OnPlayerSlotFilled?.Invoke(_container[i].FoodName);
            }
            else
            {
                _views[i].SetView(null, false);
            }

            // This is updated whether the slot was filled or cleared.
            LastFoodSlotTaken = i;
            OnPlayerSlotsChanged?.Invoke();
        }
    }

    #region EVENTS
    public event Action OnPlayerSlotsChanged;
    public event Action<string> OnPlayerSlotFilled; 
    #endregion

    /// <summary>
    /// Returns the lowest empty index, or -1 when all are taken. For example, [food, null] gives 1.
    /// The limit equals the array length because InitContainer sizes the array from it.
    /// </summary>
    public int GetFreeSlot()
    {
        for (int i = 0; i < _config.PlayerFoodHolderLimit; i++)
        {
            if (_container[i] == null)
                return i;
        }

        return -1;
    }

    /// <summary>
    /// The index must be valid. Unlike the indexer, this plays no sound, leaves LastFoodSlotTaken
    /// unchanged, and raises the event before the view is cleared.
    /// </summary>
    public void EmptySlot(int i)
    {
        _container[i] = null;
        OnPlayerSlotsChanged?.Invoke();
        _views[i].SetView(null, false);
        _views[i].transform.GetChild(0).gameObject.SetActive(false);
    }

    public void EmptySlots()
    {
        for (int i = 0; i < Length; i++)
        {
            if (_container[i] != null)
                EmptySlot(i);
        }
    }
    /// <summary>
    /// Returns the first slot whose name matches exactly, or (null, -1).
    /// </summary>
    public (FoodInfo, int) FindFood(in string foodName)
    {
        for (int i = 0; i < _container.Length; i++)
        {
            if (_container[i] != null)
            {
                if (_container[i].FoodName.Equals(foodName))
                {
                    return (_container[i], i);
                }
            }
        }

        return (null, -1);
    }

    /// <summary>
    /// An overcooked item is trashed first. Otherwise the filled slot with the highest index is
    /// trashed. For example, [bread, soup, null] clears slot 1. Nothing happens when all slots are
    /// empty.
    /// </summary>
    public void TrashFood()
    {
        int ind = FindOvercookedFood();
        if (ind != -1)
        {
            EmptySlot(ind);
            return;
        }

        for (int i = _container.Length - 1; i >= 0; i--)
        {
            if (_container[i] != null)
            {
                EmptySlot(i);
                break;
            }
        }
    }

    private int FindOvercookedFood()
    {
        for (int i = 0; i < _container.Length; i++)
        {
            if (_container[i] != null)
            {
                // This is a case-sensitive ordinal substring match on the food name.
                if (_container[i].FoodName.Contains("_overcooked"))
                {
                    return i;
                }
            }
        }

        return -1;
    }

    private void OnEnable()
    {
        Loader.OnLoaded += InitContainer;
    }

    private void InitContainer(BaseLevelConfig config)
    {
        _config = config;
        _container = new FoodInfo[_config.PlayerFoodHolderLimit];
    }

    private void OnDisable()
    {
        Loader.OnLoaded -= InitContainer;
    }

    protected override void Init()
    {
        // Ждём вызова InitContainer
    }
}
