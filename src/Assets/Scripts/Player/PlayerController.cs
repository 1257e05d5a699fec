/*
 * Drives the player's animation through a small state machine with idle, move and collect states
 * and the transitions between them. It sets the animator's "Hands" pose from how full the player's
 * food slots are. Awake builds the states and starts in idle. Update ticks the machine every
 * frame. Slot changes from PlayerSlots call UpdateHandsPosition, and OnDestroy removes that
 * handler. The static events pass "target reached" and "move started" on to other listeners.
 */
using UnityEngine;
using System;

using UnityEngine.UI;

[RequireComponent(typeof(PlayerSlots))]
public class PlayerController:MonoBehaviour
{    
    #region ANIMATIONS
    /// <summary>
    /// Values for the animator's "Hands" integer. The move state also writes them, so both scripts
    /// must agree on their meaning.
    /// </summary>
    public const int NO_HANDS = 0;
    public const int HAND_L = 1;
    public const int HAND_R = 2;
    public const int HAND_BOTH = 3;
    public static readonly int HASH_HANDS = Animator.StringToHash("Hands"); 
    [SerializeField] private int _collectSpeed = 8; 
    [SerializeField] private Transform _playerGraphics;
    [SerializeField] private AnimationClip _collectClip;
    [SerializeField] private AudioClip _steps;
    #endregion 

    private PlayerMovement _movement;
    #region STATES
    private Animator _anim;
    private StateMachine _stateMachine;
    #endregion

    #region EVENTS
    public static event Action<Reachable> OnTargetReached;
    public static event Action<PlayerController> OnPlayerMoveStarted;
    #endregion

    public PlayerMovement Movement => _movement;

    /// <summary>
    /// The collect time is the clip length sped up by _collectSpeed. For example, a 2-second clip
    /// with speed 8 gives 0.25 seconds, and CollectState uses that as its timer limit.
    /// </summary>
    public float CalculateCollectClipLength() => _collectClip.length / _collectSpeed;

    public void TargetReached(Reachable reachable)
    {
        // Лишнее, но пускай будет
        OnTargetReached?.Invoke(reachable);
    }
    public void PlayerMoveStarted(PlayerController player) => OnPlayerMoveStarted?.Invoke(player);
    private void Awake()
    {
        _movement = GetComponent<PlayerMovement>();
        _anim = GetComponentInChildren<Animator>();

        _stateMachine = new StateMachine();
        var idle = new IdleState(this, _anim);
        _stateMachine.AddStateToDispose(idle);

        var move = new MoveState(this, _anim, _steps, _playerGraphics);

        var collect = new CollectState(this, _anim);
        // Every collect transition needs CollectEnded. The one back to move also needs
        // idle.ShouldMove, which stays true while clicks have queued movement, because IdleState
        // clears it only in its OnEnter when the path queue is empty.
        void At(IState from, IState to, Func<bool> condition) => _stateMachine.AddTransition(from, to, condition);
        At(idle, move, () => idle.ShouldMove);
        At(move, collect, () => move.TargetReached);
        At(collect, move, () => collect.CollectEnded && idle.ShouldMove);
        At(collect, idle, () => collect.CollectEnded);

        _stateMachine.SetState(idle);
        // PlayerSlots must already exist as a scene singleton when this Awake runs. The handler is
        // removed in OnDestroy.
        SceneSingleton<PlayerSlots>.I.OnPlayerSlotsChanged += UpdateHandsPosition;
    }
    /// <summary>
    /// Chooses the hand pose from slot occupancy and facing. GetFreeSlot returns the lowest free
    /// index. With two slots where slot 0 is free and slot 1 holds food, the result is HAND_L when
    /// the graphics face right (scale x positive) and HAND_R when mirrored.
    /// </summary>
    private void UpdateHandsPosition()
    {
        if (SceneSingleton<PlayerSlots>.I.Empty)
        {
            _anim.SetInteger(HASH_HANDS, NO_HANDS);
            return;
        }
        if (SceneSingleton<PlayerSlots>.I.Full)
        {
            _anim.SetInteger(HASH_HANDS, HAND_BOTH);
            return;
        }
        if (SceneSingleton<PlayerSlots>.I.GetFreeSlot() == 0)
        {
            _anim.SetInteger(HASH_HANDS, Mathf.Sign(_playerGraphics.localScale.x) > 0 ? HAND_L : HAND_R);
        }
        else
        {
            _anim.SetInteger(HASH_HANDS, Mathf.Sign(_playerGraphics.localScale.x) > 0 ? HAND_R : HAND_L);
        }
    }
    private void Update()
    {
        // The state machine is only advanced here. States that count time or pick up paths rely on
        // this once-per-frame call.
        _stateMachine?.Tick();
    }

    private void OnDestroy()
    {
        SceneSingleton<PlayerSlots>.I.OnPlayerSlotsChanged -= UpdateHandsPosition;
        _stateMachine?.OnDestroy();
    }
}
