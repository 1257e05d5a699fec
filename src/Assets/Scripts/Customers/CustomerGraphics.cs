/*
 * Sets up one Spine-skinned customer model and picks its skin. Skin names of the form
 * "type_subtype" are built once per RegularType into a static list, which every instance of that
 * type shares together with a shared cursor. ChooseUniqueSkin walks that list in a cycle, so
 * instances of one type go through all names before any repeats. SetSkin applies a name and falls
 * back to a random one if Spine throws.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Spine.Unity;
using UnityEngine;

public class CustomerGraphics : MonoBehaviour
{
    /// <summary>
    /// Both maxima are exclusive; the defaults give types 1 to 6 and subtypes 1 to 9, 54 names in
    /// all.
    /// </summary>
    [SerializeField] int _minSkinType = 1;
    [SerializeField] int _maxSkinType = 7;
    [SerializeField] int _minSkinSubtype = 1;
    [SerializeField] int _maxSkinSubtype = 10;
    [SerializeField] RegularType _custType = RegularType.NONE;
    [SerializeField] List<MeshRenderer> _graphics;
    [SerializeField] SpriteRenderer _drinkGraphics;
    [SerializeField] SpriteRenderer _foodGraphics;

    /// <summary>
    /// Static and shared across instances; OnDestroy on any instance clears both, and the next
    /// Awake builds them again.
    /// </summary>
    private static Dictionary<RegularType, List<string>> _skins = new Dictionary<RegularType, List<string>>();
    private static Dictionary<RegularType, int> _prevSkin = new Dictionary<RegularType, int>();

    private Spine.Skeleton _skeleton;
    private Animator _anim;

    public Animator Animator { get => _anim; }
    public SpriteRenderer DrinkGraphics { get => _drinkGraphics; }
    public SpriteRenderer FoodGraphics { get => _foodGraphics; }
    public Spine.Skeleton Skeleton { get => _skeleton; }
    public RegularType CustType { get => _custType; }

    private void Awake()
    {
        _skeleton = GetComponent<SkeletonMecanim>().Skeleton;
        _anim = GetComponent<Animator>();

        _drinkGraphics.enabled = false;
        ToggleGraphics(false);

        InitSkins();
    }

    private void InitSkins()
    {
        if (_skins.ContainsKey(_custType))
        {
            return;
        }
        _skins.Add(_custType, new List<string>());
        // The cursor starts at -1 so that the first ChooseUniqueSkin picks index 0.
        _prevSkin[_custType] = -1;
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = _minSkinType; i < _maxSkinType; i++)
        {
            stringBuilder.Append(i);
            stringBuilder.Append("_");
            // The builder holds "i_"; each subtype is appended, the full name is stored and one
            // character is removed again, so for i=3 it yields "3_1", "3_2" and so on.
            for (int j = _minSkinSubtype; j < _maxSkinSubtype; j++)
            {
                stringBuilder.Append(j);
                _skins[_custType].Add(stringBuilder.ToString());
                stringBuilder.Remove(stringBuilder.Length - 1, 1);
            }
            stringBuilder.Clear();
        }
        _skins[_custType].Shuffle();
    }

    public void ChooseUniqueSkin()
    {
        // The cursor wraps to 0 when it reaches Count; with 54 names, index 53 is followed by 0.
        _prevSkin[_custType]++;
        if (_prevSkin[_custType] == _skins[_custType].Count)
        {
            _prevSkin[_custType] = 0;
        }
        SetSkin(_skins[_custType][_prevSkin[_custType]]);
    }

    public void ChooseRandomSkin()
    {
        int skinType = UnityEngine.Random.Range(_minSkinType, _maxSkinType);
        int skinSubtype = UnityEngine.Random.Range(_minSkinSubtype, _maxSkinSubtype);

        StringBuilder sb = new StringBuilder();
        sb.Append(skinType);
        sb.Append("_");
        sb.Append(skinSubtype);

        SetSkin(sb.ToString());
    }

    public void ChooseUniqueSkin(string existingSkin)
    {
        // Picks a skin type different from the one before '_'; with the defaults, 1 gives 2 to 6,
        // 6 gives 1 to 5, and 3 gives 1 to 2 or 4 to 6 with equal odds.
        int existingSkinType = int.Parse(existingSkin.Split('_')[0]);
        int skinType;

        if (existingSkinType == _minSkinType)
        {
            skinType = UnityEngine.Random.Range(existingSkinType + 1, _maxSkinType);
        }
        else if (existingSkinType == _maxSkinType - 1)
        {
            skinType = UnityEngine.Random.Range(_minSkinType, existingSkinType);
        }
        else
        {
            skinType = (UnityEngine.Random.Range(0, 2) == 1) ? UnityEngine.Random.Range(_minSkinType, existingSkinType) : UnityEngine.Random.Range(existingSkinType + 1, _maxSkinType);
        }

        int skinSubtype = UnityEngine.Random.Range(_minSkinSubtype, _maxSkinSubtype);
        StringBuilder sb = new StringBuilder();
        sb.Append(skinType);
        sb.Append("_");
        sb.Append(skinSubtype);
        SetSkin(sb.ToString());
    }

    private void SetSkin(string skinName)
    {
        try
        {
            _skeleton.SetSkin(skinName);
            _skeleton.SetSlotsToSetupPose();
            // Calling LateUpdate directly applies the new skin right away instead of on the next
            // frame.
            base.GetComponent<SkeletonMecanim>().LateUpdate();
        }
        catch
        {
            // Any failure in setting the skin falls back to a random type and subtype.
            ChooseRandomSkin();
        }
    }

    public void ToggleGraphics(bool toggle)
    {
        foreach (var graphic in _graphics)
        {
            graphic.enabled = toggle;
        }
    }

    private void OnDestroy()
    {
        _skins.Clear();
        _prevSkin.Clear();
    }
}
