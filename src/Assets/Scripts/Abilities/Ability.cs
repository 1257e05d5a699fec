/*
 * Base for chargeable abilities shown as UI buttons. Each instance registers itself in a shared
 * static list on Awake, starts with its button disabled and an empty progress bar, and hides
 * itself on load when its level requirement is above the level number and the player is in the
 * first restaurant. AddPoints fills the progress image and, once points reach the requirement,
 * marks the ability invokable, enables the button, triggers a tutorial and plays a sound. Invoke
 * runs the subclass effect, then drains points from every registered ability and disables those
 * left below the requirement.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;

public abstract class Ability : MonoBehaviour
{
    [SerializeField] private int _pointRequirement = 100;
    [SerializeField] private int _levelRequirement = 1;
    [SerializeField] private OverseeringTutorial _overseeringTutorial;
    [SerializeField] private Image _progressImage;
    [SerializeField] private AudioClip _abilityCharged;
    [SerializeField] private AudioClip _abilityActivated;

    private int _points;
    private bool _invokable;

    /// <summary>
    /// Static, so it is shared by every Ability subclass in the scene; Invoke walks it to drain all
    /// abilities at once.
    /// </summary>
    private static List<Ability> _abilities = new();

    public abstract void Init();
    protected abstract void PlayEffect();

    private void Awake()
    {
        _abilities.Add(this);
        GetComponent<Button>().interactable = false;
        _progressImage.fillAmount = 0f;

        Loader.OnLoaded += EnableSelf;
    }

    private void EnableSelf(BaseLevelConfig config)
    {
        // The last space-separated token of the config name must parse as an integer, e.g. "Level
        // 3" gives 3; otherwise int.Parse throws.
        int configNumber = int.Parse(config.name.Split(' ').Last());
        int curRestaruant = (int)ProfileManager.GetDataFromActiveProfile("current_restaurant");
        if (_levelRequirement > configNumber && curRestaruant == 0)
        {
            gameObject.SetActive(false);
        }
    }

    public void AddPoints(int add)
    {
        // Once charged, further gains are ignored, but negative amounts still pass so Invoke can
        // drain a charged ability.
        if (_invokable && add >= 0) return;

        // Losses clamp at zero: 30 points minus 100 leaves 0, not -70.
        _points = add >= 0 ? _points + add : Mathf.Max(0, _points + add);
        _progressImage.fillAmount = (float)_points / _pointRequirement;

        if (_points >= _pointRequirement)
        {
            _invokable = true;
            GetComponent<Button>().interactable = true;
            TutorialManager.TriggerTutorial(_overseeringTutorial);
            SceneSingleton<SoundManager>.I.PlaySound(_abilityCharged, 0.75f);
        }
    }

    public void Invoke()
    {
        if (_invokable)
        {
            PlayEffect();
            SceneSingleton<SoundManager>.I.PlaySound(_abilityActivated, 0.75f);
            foreach (Ability ability in _abilities)
            {
                // Each registered ability, this one included, loses this ability's requirement in
                // points.
                ability.AddPoints(-_pointRequirement);
                if (ability._points < _pointRequirement)
                {
                    ability.GetComponent<Button>().interactable = false;
                    ability._invokable = false;
                }
            }
        }
    }

    private void OnDestroy()
    {
        // Clearing the static list on any one destroy empties it for all abilities.
        _abilities.Clear();
        Loader.OnLoaded -= EnableSelf;
    }
}
