/*
 * Base for machines that hold a fixed set of pre-placed food objects. A subclass fills them
 * through GenerateFood, and each PassFood hides one active object, lowers CurCount and hands the
 * food to the player slots through the base class. When persistent data is initialized, the
 * restaurant upgrade table supplies the cooking time and the maximum count, and the tier also
 * picks the graphics and the animator.
 */
using UnityEngine;
using System.Linq;
using DG.Tweening;

public abstract class GeneratorMachinery : MachineryController
{
    [SerializeField] protected string _foodName;
    [SerializeField] protected GameObject[] _generatedObjects;
    [SerializeField] protected AudioClip _workClip;

    protected float _cookingTime;
    protected int _maxCount;

    public static readonly int HASH_WORK = Animator.StringToHash("Working");
    public static readonly int HASH_END = Animator.StringToHash("WorkEnd");

    public int CurCount { get; set; }
    public int MaxCount => _maxCount;
    public string FoodName => _foodName;

    public override void PassFood(in FoodInfo fi)
    {
        // The first active object stands for one ready portion; if none is active, nothing is
        // passed and CurCount is left unchanged.
        GameObject obj = _generatedObjects.Where(c => c.gameObject.activeSelf).FirstOrDefault();

        if (obj == null)
        {
            return;
        }

        obj.gameObject.SetActive(false);
        // Clamped so CurCount never drops below zero.
        CurCount = Mathf.Max(0, CurCount - 1);
        base.PassFood(fi);
    }

    public void TryPlaceFoodInEmptySlot()
    {
        if (!SceneSingleton<PlayerSlots>.I.Full && CurCount > 0)
        {
            PassFood(new FoodInfo(_foodName, 0, 0));
        }
    }

    protected override void InitStateMachine()
    {

    }

    public abstract void GenerateFood();

    protected override void Awake()
    {
        base.Awake();
        foreach (GameObject obj in _generatedObjects)
        {
            obj.SetActive(false);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void InitPersistentData()
    {
        base.InitPersistentData();

        // The upgrade key joins the class name, the food name and a fixed suffix; in the returned
        // tier row, index 0 is the cooking time and index 1 is the maximum count, truncated to an
        // int.
        string id = typeof(GeneratorMachinery).ToString() + "_" + _foodName + "_cookingTime_maxCount";
        var (upgradeTier, _, upgradeTierIndex) = SceneSingleton<GameManager>.I.RestaurantUpgradeTable.GetUpgradeTier(id);
        _cookingTime = upgradeTier[0];
        _maxCount = (int)upgradeTier[1];
        Tier = upgradeTierIndex;

        _graphicsProvider.SetGraphics(upgradeTierIndex);
        _anim = _graphicsProvider.GetAnimator(upgradeTierIndex);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }
}
