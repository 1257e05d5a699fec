/*
 * Passes food into the player's slots each time Reachable.OnPlayerReached fires while this is
 * enabled, with a take animation and sound. SetPremiumCounter makes the next N takes produce
 * premium FoodInfo at premiumCost and shows the remaining count on a canvas. It also forwards the
 * KitchenObject channel's OnEnableSelf to _disabler.
 */
using TMPro;
using UnityEngine;
[RequireComponent(typeof(KitchenObject))]
public class RawFoodContainer : Container
{
    [SerializeField] private string _foodName;
    [SerializeField] private Canvas _premiumCounterCanvas;
    [SerializeField] private AudioClip _takeClip;
    [SerializeField] private int premiumCost = 10;
    [SerializeField] private ObjectDisabler _disabler;
    private readonly int HASH_TAKE = Animator.StringToHash("Take");
    private Animator _animator;
    private KitchenObject _kitchenObject;
    private int _premiumCounter;
    
    protected override void Awake()
    {
        base.Awake();
        // Uses the animator at index 0 of the first MachineryGraphicsProvider found among the
        // children.
        _animator = GetComponentInChildren<MachineryGraphicsProvider>().GetAnimator(0);
        _kitchenObject = GetComponent<KitchenObject>();
        _kitchenObject.KitchenObjectChannel.OnEnableSelf += DisableObjects;
    }
    
    private void DisableObjects()
    {
        _disabler?.Disable();
    }
    
    private void OnEnable()
    {
        Reachable.OnPlayerReached += PlaceFoodInEmptyPlayerSlot;
    }
        
    private void Start()
    {
        _premiumCounterCanvas.gameObject.SetActive(false);
    }
    
    private void PlaceFoodInEmptyPlayerSlot()
    {
        // A full PlayerSlots means nothing happens, not even the animation or the sound.
        if (SceneSingleton<PlayerSlots>.I.Full)
        {
            return;
        }
        
        _animator.SetTrigger(HASH_TAKE);
        SceneSingleton<SoundManager>.I.PlaySound(_takeClip, 0.75f, 0.4f);
        // With a counter of 2, the first take is premium and shows 1. The second is premium and
        // hides the canvas, and the third is standard.
        if (_premiumCounter > 0)
        {
            var food = new FoodInfo(_foodName, premiumCost);
            PassFood(food);
            _premiumCounter--;
            if (_premiumCounter == 0)
            {
                _premiumCounterCanvas.gameObject.SetActive(false);
                return;
            }
            _premiumCounterCanvas.GetComponentInChildren<TextMeshProUGUI>().text = _premiumCounter.ToString();
            return;
        }

        var foodInfo = new FoodInfo(_foodName);
        PassFood(foodInfo);
    }

    /// <summary>
    /// The canvas is shown immediately with the new count.
    /// </summary>
    public void SetPremiumCounter(int numOfPremiums)
    {
        _premiumCounter = numOfPremiums;
        _premiumCounterCanvas.gameObject.SetActive(true);
        _premiumCounterCanvas.GetComponentInChildren<TextMeshProUGUI>().text = _premiumCounter.ToString();
    }

    private void OnDisable()
    {
        Reachable.OnPlayerReached -= PlaceFoodInEmptyPlayerSlot;
    }

    private void OnDestroy()
    {
        _kitchenObject.KitchenObjectChannel.OnEnableSelf -= DisableObjects;
    }
}
