/*
 * Runs a step-by-step tutorial over shop menu buttons. Sections come from the level config when
 * the loader finishes. The walk starts when a level scene unloads, but only if the tutorial
 * setting is on, the level has been played, its tutorial is not yet completed and no GameplayMenu
 * is open. Each section fades in a top or bottom text panel and may place the hint marker over a
 * button. It then waits for either a press on the marker, which clicks the section's button for
 * the player, or any click on the blocker. Show, HideSection and AdvanceTutorialSection all read
 * _curSection, so HideSection must run before the index is incremented.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


    public class ShopTutorialManager : MonoBehaviour
    {
        /// <summary>
        /// Raised by Close. This instance listens to it too, so closing resets the index and the
        /// blocker even when no section is showing.
        /// </summary>
        public static event Action OnCloseTutorial;

        [SerializeField] private RestaurantBlocker _blocker;
        [SerializeField] private FadeEffect _tutorialInfoTop;
        [SerializeField] private FadeEffect _tutorialInfoBot;
        [SerializeField] private TutorialAdvanceMarker _iconHint;

        /// <summary>
        /// Stays null until Loader.OnLoaded delivers a config, and StartTutorial and Close treat
        /// null as no shop tutorial.
        /// </summary>
        private List<TutorialShopSection> _sections;

        private TextMeshProUGUI _infoTextTop; 
        private TextMeshProUGUI _infoTextBot;

        /// <summary>
        /// Index of the section on screen. DisableTutorialElements resets it to 0, so a closed
        /// tutorial restarts from its first section.
        /// </summary>
        private int _curSection;

        public bool IsTutorialOn { get; private set; }

        private TextPositionTutorial _prevPosition = TextPositionTutorial.NONE;

        private BaseLevelConfig _config;
        private Profile _profile;

        private int _restaurantIndex;
        private int _levelIndex;

        private bool _anyClick;

        private void Awake()
        {
            _infoTextTop = _tutorialInfoTop.GetComponentInChildren<TextMeshProUGUI>();
            _infoTextBot = _tutorialInfoBot.GetComponentInChildren<TextMeshProUGUI>();

            Loader.OnLoaded += SetupTutorial;
            LevelManager.OnLevelSceneUnloaded += StartTutorial;
            OnCloseTutorial += DisableTutorialElements;
        }

        /// <summary>
        /// Handles a blocker click in an any-click section. It unsubscribes itself so one click
        /// advances exactly once. AdvanceTutorialSection then removes the marker subscription added
        /// here, so neither handler stays attached until Show wires the next section.
        /// </summary>
        private void CheckAnyClickAdvance()
        {
            _blocker.OnBlockerClicked -= CheckAnyClickAdvance;
            _iconHint.OnTutorialMarkerPressed += AdvanceTutorialSection;
            AdvanceTutorialSection();
        }
        /// <summary>
        /// Removing the marker handler first stops a double press from skipping a section; Show
        /// adds it back for the next one.
        /// </summary>
        private void AdvanceTutorialSection()
        {
            _iconHint.OnTutorialMarkerPressed -= AdvanceTutorialSection;

            var section = _sections[_curSection];
            // For other sections the marker press stands in for a press on the real button.
            // ObjectIndex picks that button from the list filled through SetButtonReference.
            if (!section.AnyClick)
            {
                section.InteractiveButtons[section.ObjectIndex].onClick.Invoke();
            }
            
            HideSection();

            // Example: with 3 sections, a press on the third raises _curSection to 3, which equals
            // Count, so completion is saved for this restaurant and level and nothing more is
            // shown.
            _curSection++;
            if (_curSection == _sections.Count)
            {
                _profile.UpdateTutorialCompleted(_restaurantIndex, _levelIndex);
                DisableTutorialElements();
                return;
            }

            StartCoroutine(Show(_sections[_curSection]));
        }

        /// <summary>
        /// Handler for LevelManager.OnLevelSceneUnloaded; it receives the restaurant and level just
        /// left.
        /// </summary>
        private void StartTutorial(int restaurantIndex, int levelIndex)
        {
            var saveData = ProfileManager.GetDataFromActiveProfile("tutorial");
            _profile = ProfileManager.I.GetActiveProfile();

            _restaurantIndex = restaurantIndex;
            _levelIndex = levelIndex;

            var levelData = _profile.LevelScoreDataCollection.FirstOrDefault(ld => ld.Restaurant == restaurantIndex && ld.Level == levelIndex);
            // A Stars value of -1 is read as "level not played yet".
            var levelNotPlayed = levelData.Stars == -1; 

            // Any one of these cancels the tutorial: a GameplayMenu exists, the level is unplayed
            // or its tutorial is done, the "tutorial" profile value is 0, no sections were loaded,
            // or every section has been shown.
            if (Menu<GameplayMenu>.I != null || levelNotPlayed || levelData.TutorialCompleted || saveData.Value == 0 || _sections == null || _curSection == _sections.Count)
            {
                DisableTutorialElements();
                return;
            }

            _blocker.gameObject.SetActive(true);
            StartCoroutine(Show(_sections[_curSection]));
            // The coroutine's first step waits 0.1 s, so this flag is already true before any
            // section appears.
            IsTutorialOn = true;
        }

        private void SetupTutorial(BaseLevelConfig config)
        {
            // A null config leaves _sections null, which StartTutorial and Close read as no shop
            // tutorial.
            _sections = config?.MetaTutorial;
        }

        private IEnumerator Show(TutorialShopSection section)
        {
            // Forces normal time, because WaitForSeconds counts scaled time and would never finish
            // while the time scale is 0.
            Time.timeScale = 1f;
            yield return new WaitForSeconds(0.1f);
            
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

            // Sections without a menu channel show text only, with no button lookup and no marker.
            if (section.MenuObjectReference)
            {
                section.MenuObjectReference.SendTutorialSectionInstance(section);

                Button button = section.InteractiveButtons[section.ObjectIndex];
                // A missing button ends the whole tutorial at once: the text fades out and the
                // blocker and index are reset.
                if (button == null)
                {
                    HideSection();
                    DisableTutorialElements();
                    yield break;
                }
                
                if (section.ShowIconHint)
                {
                    _iconHint.SetPosition(button.transform.position);
                }
                
                _prevPosition = section.TextPosition;
            }

            _anyClick = section.AnyClick;
            // Any-click sections let pointer events pass through the marker and advance on a
            // blocker click. The others block raycasts so the marker itself takes the press.
            if (_anyClick)
            {
                _iconHint.ToggleClickThrough(true);
                _iconHint.OnTutorialMarkerPressed -= AdvanceTutorialSection;
                _blocker.OnBlockerClicked += CheckAnyClickAdvance;
            }
            else
            {
                _iconHint.ToggleClickThrough(false);
                _iconHint.OnTutorialMarkerPressed += AdvanceTutorialSection;
            }
        }

        /// <summary>
        /// Fades out the panel of the current section, before the index moves on. A TextPosition
        /// other than TOP or BOTTOM fades nothing, but the marker graphic is always hidden.
        /// </summary>
        private void HideSection()
        {
            var section = _sections[_curSection];
            if (section.TextPosition == TextPositionTutorial.TOP)
            {
                StartCoroutine(_tutorialInfoTop.SetEffect(FadeEffect.Direction.FadeOut));
            }
            else if (section.TextPosition == TextPositionTutorial.BOTTOM)
            {
                StartCoroutine(_tutorialInfoBot.SetEffect(FadeEffect.Direction.FadeOut));
            }
            
            _iconHint.Disable();
        }

        /// <summary>
        /// Does nothing when no sections are loaded. Otherwise, if a section is showing, it drops
        /// both input handlers and hides it, then raises OnCloseTutorial, whose handler here resets
        /// the state.
        /// </summary>
        public void Close()
        {
            if (_sections == null || _sections.Count == 0)
            {
                return;
            }

            if (IsTutorialOn)
            {
                _iconHint.OnTutorialMarkerPressed -= AdvanceTutorialSection;
                _blocker.OnBlockerClicked -= CheckAnyClickAdvance;
                HideSection();
            }
            OnCloseTutorial?.Invoke();
        }

        /// <summary>
        /// Leaves IsTutorialOn false and the index at 0, so a later StartTutorial begins again from
        /// the first section.
        /// </summary>
        private void DisableTutorialElements()
        {
            _blocker.Disable();
            _curSection = 0;
            IsTutorialOn = false;
        }

        /// <summary>
        /// Static events keep a reference to this instance, so each subscription made in Awake is
        /// removed here.
        /// </summary>
        private void OnDestroy()
        {
            OnCloseTutorial -= DisableTutorialElements;
            Loader.OnLoaded -= SetupTutorial;
            LevelManager.OnLevelSceneUnloaded -= StartTutorial;
        }
    }
