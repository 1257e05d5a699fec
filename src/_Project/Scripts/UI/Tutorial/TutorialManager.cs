/*
 * Drives the in-level kitchen tutorial and the OverseeringTutorial steps requested through
 * TriggerTutorial. Level sections come from the loaded config and start once dialogue stops
 * playing; OverseeringTutorial sections start only once per profile key. ShowWithDelay waits,
 * places the hint marker, applies the section's time scale and fades in its text.
 * HandlePlayerInputEvents then picks what advances the step: a marker press, any blocker click,
 * holding the marker, or the player's cancel. Every path ends in AdvanceTutorialSection, which
 * acts on the target for the player, hides the section, increments the shared _curSection and
 * schedules the next section.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    [SerializeField] private RestaurantBlocker _blocker;
    [SerializeField] private FadeEffect _tutorialInfoTop;
    [SerializeField] private FadeEffect _tutorialInfoBot;
    [SerializeField] private TutorialAdvanceMarker _iconHint;

    /// <summary>
    /// Starts empty rather than null, so ReapplyTimeScale and the Count checks work before any
    /// config arrives.
    /// </summary>
    private List<TutorialSection> _sections = new List<TutorialSection>();

    private TextMeshProUGUI _infoTextTop; 
    private TextMeshProUGUI _infoTextBot;

    private int _curSection;

    public bool IsTutorialOn { get; private set; }

    /// <summary>
    /// When set, this object replaces the first section's target, for both marker placement and the
    /// forced interaction, while _curSection is 0.
    /// </summary>
    private GameObject _overrideKitchenObject;

    private bool _anyClick;

    /// <summary>
    /// Found once in Awake. CancellationEnabled is turned off for the level tutorial and turned
    /// back on by a cancel step or by DisableTutorialElements.
    /// </summary>
    private PlayerMovement _playerMovement;
 
    public static event Action<OverseeringTutorial> OnTutorialRequested;

    public static event Action<bool> OnInputRequested; 

    /// <summary>
    /// Static entry point, so any script can request a tutorial without holding a reference to this
    /// manager.
    /// </summary>
    public static void TriggerTutorial(OverseeringTutorial tut)
    {
        OnTutorialRequested?.Invoke(tut);
    }


    private void Awake()
    {
        _playerMovement = FindObjectOfType<PlayerMovement>();

        _infoTextTop = _tutorialInfoTop.GetComponentInChildren<TextMeshProUGUI>();
        _infoTextBot = _tutorialInfoBot.GetComponentInChildren<TextMeshProUGUI>();

        OnTutorialRequested += StartOverseeringTutorial;
        DialogueManager.OnDialogueStateChanged += StartTutorial;
        Loader.OnLoaded += SetupTutorial;
        SettingsMenu.OnTutorialChanged += CheckTutorialStatus;
        PauseMenu.OnResume += ReapplyTimeScale;
    }

    /// <summary>
    /// After un-pausing, restores the current section's time scale. Outside a tutorial, or past the
    /// last section, time returns to 1.
    /// </summary>
    void ReapplyTimeScale()
    {
        if (IsTutorialOn && _curSection < _sections.Count && _sections[_curSection] != null )
        {
            Time.timeScale = _sections[_curSection].TimeScale;
        }
        else
        {
            Time.timeScale = 1f;
        }
    }

    /// <summary>
    /// Uses up a single blocker click. AdvanceTutorialSection then removes the marker subscription
    /// added here, so neither handler stays attached until the next section wires its own.
    /// </summary>
    private void CheckAnyClickAdvance()
    {
        _blocker.OnBlockerClicked -= CheckAnyClickAdvance;
        _iconHint.OnTutorialMarkerPressed += AdvanceTutorialSection;
        AdvanceTutorialSection();
    }
    /// <summary>
    /// Hold-to-advance path: it unsubscribes itself, opens the tooltip on the OrderClicker above
    /// the section's target, then advances.
    /// </summary>
    private void AdvanceTutorialAfterTooltip()
    {
        _iconHint.OnIconHeld -= AdvanceTutorialAfterTooltip;
        _iconHint.OnTutorialMarkerPressed += AdvanceTutorialSection;

        var section = _sections[_curSection];
        section.InteractiveObjects[section.ObjectIndex].GetComponentInParent<OrderClicker>().TriggetTooltip();
        AdvanceTutorialSection();
        // HideSection inside AdvanceTutorialSection raised false just before, so raising true here
        // leaves input enabled.
        OnInputRequested?.Invoke(true);
    }
    /// <summary>
    /// Cancel-to-advance path; it works like the tooltip path but without any interaction on the
    /// target.
    /// </summary>
    private void AdvanceTutorialAfterCancel(bool firstMove)
    {
        PlayerMovement.OnCancelPressed -= AdvanceTutorialAfterCancel;
        _iconHint.OnTutorialMarkerPressed += AdvanceTutorialSection;

        AdvanceTutorialSection();
        OnInputRequested?.Invoke(true);
    }

    private void AdvanceTutorialSection()
    {
        // Each advance resets time to 1; ShowWithDelay applies the next section's scale only after
        // its wait.
        Time.timeScale = 1f;
        _iconHint.OnTutorialMarkerPressed -= AdvanceTutorialSection;

        // Ignores an event that arrives after the last section.
        if (_curSection >= _sections.Count)
        {
            return;
        }
        var section = _sections[_curSection];

        if (_overrideKitchenObject && _curSection == 0)
        {
            InteractWithObject(_overrideKitchenObject);
        }
        else if (section.KitchenObjectReference && section.InteractiveObjects.Count != 0 && !section.WaitForTooltip && !_anyClick)
        {
            GameObject gameObject = section.InteractiveObjects[section.ObjectIndex];
            InteractWithObject(gameObject);
        }

        HideSection();

        // Example: with 4 sections, advancing from index 3 raises _curSection to 4, and the
        // tutorial ends without showing another section.
        _curSection++;
        if (_curSection >= _sections.Count)
        {
            DisableTutorialElements();
            return;
        }

        StartCoroutine(ShowWithDelay(_sections[_curSection]));
    }

    /// <summary>
    /// Imitates a player tap by trying Reachable on the object, Clickable on a parent and Button on
    /// the object, so several of them can fire for one object.
    /// </summary>
    private void InteractWithObject(GameObject gameObject)
    {
        if (gameObject == null)
        {
            return;
        }

        gameObject.GetComponent<Reachable>()?.TriggerPlayerMovementToThis();
        gameObject.GetComponentInParent<Clickable>()?.TriggerClick();
        gameObject.GetComponent<Button>()?.onClick.Invoke();
    }
    /// <summary>
    /// Runs at most once per key and profile: the key is saved as 1 before anything is shown, so
    /// later requests with that key find data and stop here.
    /// </summary>
    private void StartOverseeringTutorial(OverseeringTutorial tut)
    {
        var saveData = ProfileManager.GetDataFromActiveProfile(tut.TutorialKey);
        if (saveData == null) 
        {
            ProfileManager.SaveDataToActiveProfile(tut.TutorialKey, 1f);

            _curSection = 0;
            _sections = tut.TutorialSections;

            _overrideKitchenObject = tut.OverrideKitchenObject;

            // Even a first request is dropped when the general tutorial value is 0 or there are no
            // sections. Its key stays saved either way.
            if (ProfileManager.GetDataFromActiveProfile("tutorial").Value == 0 || _curSection >= _sections.Count)
            {
                DisableTutorialElements();
                return;
            }
            _blocker.gameObject.SetActive(true);
            StartCoroutine(ShowWithDelay(_sections[_curSection]));
            IsTutorialOn = true;
        }
    }

    /// <summary>
    /// Starts the level tutorial when dialogue finishes. _curSection is kept from before, so a
    /// tutorial already run to its end is not shown again.
    /// </summary>
    private void StartTutorial(bool dialoguePlaying, BaseLevelConfig config)
    {
        if (dialoguePlaying)
        {
            return;
        }

        var saveData = ProfileManager.GetDataFromActiveProfile("tutorial");

        _sections = config.Tutorial;

        if (saveData.Value == 0 || _curSection >= _sections.Count)
        {
            DisableTutorialElements();
            return;
        }

        _blocker.gameObject.SetActive(true);
        StartCoroutine(ShowWithDelay(_sections[_curSection]));

        // Cancel stays blocked for the level tutorial; a WaitForCancel section turns it back on,
        // and so does DisableTutorialElements.
        _playerMovement.CancellationEnabled = false;

        IsTutorialOn = true;
    }

    /// <summary>
    /// Loading the sections with the level lets ReapplyTimeScale and the index checks see the right
    /// list before dialogue ends.
    /// </summary>
    private void SetupTutorial(BaseLevelConfig config)
    {
        _sections = config.Tutorial;
    }

    private IEnumerator ShowWithDelay(TutorialSection section)
    {
        TutorialSection prevSection = null;
        if (_curSection > 0)
        {
            prevSection = _sections[_curSection - 1];
            if (prevSection.KitchenObjectReference)
            {
                prevSection.KitchenObjectReference.SendTutorialSectionInstance(prevSection);
            }

        }

        // Looks for a CookingMachinery on the previous section's target, to tell whether that step
        // started cooking.
        var cookingMachinery = (prevSection!= null && prevSection.KitchenObjectReference != null && prevSection.InteractiveObjects.Count != 0 && prevSection.InteractiveObjects[prevSection.ObjectIndex] != null) ? prevSection.InteractiveObjects[prevSection.ObjectIndex].GetComponent<CookingMachinery>() : null;

        // Example: after a step on a machine with CookingTime 3, and a WaitBeforeShow of 0.5, the
        // wait is 3.5 scaled seconds. With ImmediateShow set it is 0.5.
        if (cookingMachinery != null && !section.ImmediateShow)
        {
            yield return new WaitForSeconds(cookingMachinery.CookingTime + section.WaitBeforeShow);
        }
        else
        {
            yield return new WaitForSeconds(section.WaitBeforeShow);
        }

        if (_overrideKitchenObject && _curSection == 0)
        {
            SetAdvanceMarker(section, _overrideKitchenObject);
        }
        else if (section.KitchenObjectReference)
        {
            section.KitchenObjectReference.SendTutorialSectionInstance(section);

            GameObject gameObject = null;

            if (section.InteractiveObjects.Count > 0)
            {
                gameObject = section.InteractiveObjects[section.ObjectIndex];
            }
            // A missing target skips the section at once. The marker handler is added first
            // because AdvanceTutorialSection starts by removing it.
            if (gameObject == null)
            {
                _iconHint.OnTutorialMarkerPressed += AdvanceTutorialSection;
                AdvanceTutorialSection();
                yield break;
            }
            SetAdvanceMarker(section, gameObject);
        }

        HandlePlayerInputEvents(section);
        // A TimeScale of 0 freezes gameplay while the section is shown; the wait above has already
        // finished by then.
        Time.timeScale = section.TimeScale;
        OnInputRequested?.Invoke(true);
        ShowText(section);

    }

    /// <summary>
    /// The marker handler is added by default and removed again when any-click, tooltip or cancel
    /// is the trigger, so a marker press alone does not advance those sections.
    /// </summary>
    private void HandlePlayerInputEvents(TutorialSection section)
    {
        _iconHint.OnTutorialMarkerPressed += AdvanceTutorialSection;

        _anyClick = section.AnyClick;
        if (_anyClick)
        {
            _blocker.OnBlockerClicked += CheckAnyClickAdvance;
            _iconHint.ToggleClickThrough(true);
        }
        else
        {
            _iconHint.ToggleClickThrough(false);
        }

        // When a section sets both, the tooltip takes precedence over cancel.
        if (section.WaitForTooltip)
        {
            _iconHint.OnIconHeld += AdvanceTutorialAfterTooltip;
        }
        else if (section.WaitForCancel)
        {
            _playerMovement.CancellationEnabled = true;
            PlayerMovement.OnCancelPressed += AdvanceTutorialAfterCancel;
        }
        if (_anyClick || section.WaitForTooltip || section.WaitForCancel)
        {
            _iconHint.OnTutorialMarkerPressed -= AdvanceTutorialSection;
        }
    }

    private void ShowText(TutorialSection section)
    {
        if (section.TextPosition == TextPositionTutorial.TOP)
        {
            StartCoroutine(_tutorialInfoTop.SetEffect(FadeEffect.Direction.FadeIn));
            _infoTextTop.text = section.TutorialText;
        }
        else
        {
            StartCoroutine(_tutorialInfoBot.SetEffect(FadeEffect.Direction.FadeIn));
            _infoTextBot.text = section.TutorialText;
        }
    }

    /// <summary>
    /// Canvas targets already have screen positions. World objects are projected through the main
    /// camera so the marker lands over them on screen.
    /// </summary>
    private void SetAdvanceMarker(TutorialSection section, GameObject gameObject)
    {
        if (gameObject == null)
        {
            return;
        }
        if (section.ShowIconHint)
        {
            if (section.OnCanvas)
            {
                _iconHint.SetPosition(gameObject.transform.position);
                return;
            }

            _iconHint.SetPosition(Camera.main.WorldToScreenPoint(gameObject.transform.position));
        }
    }

    /// <summary>
    /// Input is turned off on every hide, and an advance path or ShowWithDelay turns it back on. A
    /// panel fades only if it is active and the index still points to a section.
    /// </summary>
    private void HideSection()
    {
        OnInputRequested?.Invoke(false);
        if (_curSection < _sections.Count)
        {
            var section = _sections[_curSection];
            if (section.TextPosition == TextPositionTutorial.TOP && _tutorialInfoTop.gameObject.activeSelf)
            {
                StartCoroutine(_tutorialInfoTop.SetEffect(FadeEffect.Direction.FadeOut));
            }
            else if (section.TextPosition == TextPositionTutorial.BOTTOM && _tutorialInfoBot.gameObject.activeSelf)
            {
                StartCoroutine(_tutorialInfoBot.SetEffect(FadeEffect.Direction.FadeOut));
            }
        }

        _iconHint.Disable();
    }

    /// <summary>
    /// Leaves _curSection and IsTutorialOn unchanged; only cancel input and the blocker are
    /// restored.
    /// </summary>
    private void DisableTutorialElements()
    {
        _playerMovement.CancellationEnabled = true;
        _blocker.Disable();
    }

    /// <summary>
    /// Any change to the tutorial setting restarts the level through PauseMenu instead of changing
    /// the running tutorial.
    /// </summary>
    void CheckTutorialStatus(bool isOn)
    {
        Menu<PauseMenu>.I.Restart();
    }


    /// <summary>
    /// Also drops the cancel handler, in case the object is destroyed during a WaitForCancel
    /// section.
    /// </summary>
    private void OnDestroy()
    {
        PauseMenu.OnResume -= ReapplyTimeScale;

        Loader.OnLoaded -= SetupTutorial;
        DialogueManager.OnDialogueStateChanged -= StartTutorial;
        OnTutorialRequested -= StartOverseeringTutorial;
        SettingsMenu.OnTutorialChanged -= CheckTutorialStatus;
        PlayerMovement.OnCancelPressed -= AdvanceTutorialAfterCancel;
    }
}
