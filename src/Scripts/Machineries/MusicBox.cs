/*
 * Clickable music box that, after dialogue ends, cycles through cooldown, waiting for a click, and
 * playing, which extends the wait time of occupied customer seats. Awake reads the tier duration
 * and graphics before building the states, because the cooldown state takes the animator and
 * duration when it is constructed. The state machine starts only when the dialogue event reports
 * that no dialogue is playing.
 */
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(Clickable))]
public class MusicBox : MonoBehaviour
{
    [SerializeField] private AudioClip _musicBox;

    private StateMachine _stateMachine;
    private CustomerController[] _customerSeats;
    private Animator _animator;
    private MusicCooldownState _cooldown;
    public Clickable Clickable { get; private set; }

    public static readonly int HASH_COOLDOWN = Animator.StringToHash("Reloading");
    public static readonly int HASH_WORK = Animator.StringToHash("Working");

    private void Awake()
    {
        // Must run before InitStateMachine so that _animator and _powerupDuration hold tier values
        // when the states are created.
        InitPersistentData();
        Clickable = GetComponent<Clickable>();
        _stateMachine = new StateMachine();
        // The search includes inactive customers, so seats that are enabled later still receive
        // the buff.
        _customerSeats = FindObjectsOfType<CustomerController>(true);
        DialogueManager.OnDialogueStateChanged += EnableSelf;
        InitStateMachine();
    }

    private void EnableSelf(bool dialoguePlaying, BaseLevelConfig config)
    {
        if (dialoguePlaying)
        {
            return;
        }
        // Each time dialogue reports it has stopped, the cycle starts again at cooldown.
        _stateMachine.SetState(_cooldown);
    }

    private void InitPersistentData()
    {
        // The profile's current_restaurant value is shifted by one to form the key suffix, for
        // example 0 gives 1.
        float? restaurantNumber = ProfileManager.GetDataFromActiveProfile("current_restaurant") + 1;
        string id = "Interior_" + typeof(MusicBox).ToString() + "_powerupDuration_" + restaurantNumber;
        var (upgradeTier, _, upgradeTierIndex) = SceneSingleton<GameManager>.I.RestaurantUpgradeTable.GetUpgradeTier(id);
        // Index 0 of the tier row is the cooldown duration, truncated to whole seconds.
        _powerupDuration = (int)upgradeTier[0];

        MachineryGraphicsProvider provider = GetComponentInChildren<MachineryGraphicsProvider>();
        _animator = provider.GetAnimator(upgradeTierIndex);
        provider.SetGraphics(upgradeTierIndex);
    }

    void InitStateMachine()
    {
        void At(IState from, IState to, System.Func<bool> condition) => _stateMachine.AddTransition(from, to, condition);

        // No state is set here; the first state comes from EnableSelf.
        _cooldown = new(_animator, _powerupDuration);
        var waitInput = new MusicWaitInput(Clickable);
        var play = new MusicPlayState(_animator, _customerSeats, _powerupBuff, _musicBox);

        At(_cooldown, waitInput, () => _cooldown.Done);
        At(waitInput, play, () => waitInput.Clicked);
        At(play, _cooldown, () => play.Done);
    }

    /// <summary>
    /// The serialized duration is replaced by the tier value in Awake; the buff is the wait time
    /// each occupied customer gains per play.
    /// </summary>
    [SerializeField] private float _powerupDuration = 5f;
    [SerializeField] private float _powerupBuff = 5f;

    private void Update()
    {
        _stateMachine?.Tick();
    }

    private void OnDestroy()
    {
        DialogueManager.OnDialogueStateChanged -= EnableSelf;
    }
}
