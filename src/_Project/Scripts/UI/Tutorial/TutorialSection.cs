/*
 * Holds one serialized step of the kitchen tutorial. It stores the localized text and its panel
 * position, a kitchen object channel, timing and time-scale values, and flags that choose how the
 * step advances. Target objects are not serialized: they are filled at runtime through
 * SetGameObjectReference and read at ObjectIndex.
 */
using Belmera.Common.Localization;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TutorialSection
{
    [LocalizationKey, SerializeField] private string _tutorialKey; 
    [SerializeField] private TextPositionTutorial _tutorialTextPosition;

    [SerializeField] private KitchenObjectChannel _kitchenObjectReference;

    [SerializeField] private int _index;
    /// <summary>
    /// Copied to Time.timeScale while the section is shown; 1 is normal speed.
    /// </summary>
    [SerializeField] private float _timeScale = 1;
    [SerializeField] private float _waitBeforeShow;
    [SerializeField] private bool _showIconHint = true;
    [SerializeField] private bool _anyClick;
    [SerializeField] private bool _waitForTooltip;
    [SerializeField] private bool _immediateShow;
    [SerializeField] private bool _onCanvas;
    [SerializeField] private bool _waitForCancel;

    /// <summary>
    /// Looked up on every read; literal backslash-n sequences become real line breaks.
    /// </summary>
    public string TutorialText => SceneSingleton<LocalizationManager>.I.GetString(_tutorialKey).Replace("\\n", "\n"); 
    public TextPositionTutorial TextPosition => _tutorialTextPosition;
    public KitchenObjectChannel KitchenObjectReference => _kitchenObjectReference;
    public int ObjectIndex => _index;
    public float WaitBeforeShow => _waitBeforeShow;
    public List<GameObject> InteractiveObjects => _interactiveObjects;
    public bool ShowIconHint => _showIconHint;
    public bool AnyClick => _anyClick;
    public bool WaitForTooltip => _waitForTooltip;
    public bool WaitForCancel => _waitForCancel;

    public bool ImmediateShow => _immediateShow;
    public bool OnCanvas => _onCanvas;
    public float TimeScale => _timeScale;
    /// <summary>
    /// Private and without SerializeField, so Unity does not save it and it starts empty each
    /// session.
    /// </summary>
    private List<GameObject> _interactiveObjects = new List<GameObject>();

    /// <summary>
    /// An index past the end pads the list with copies of gameObject. Example: on an empty list,
    /// index 2 adds the object three times, at 0, 1 and 2. An index already in range only replaces
    /// that entry.
    /// </summary>
    public void SetGameObjectReference(GameObject gameObject, int index = 0)
    {
        if (index >= _interactiveObjects.Count)
        {
            while (index >= _interactiveObjects.Count)
            {
                _interactiveObjects.Add(gameObject);
            }
            return;
        }
        _interactiveObjects[index] = gameObject;
    }
}
