/*
 * Walks the player along queued paths. Tick starts MoveThroughPath on the controller whenever no
 * walk is running and a path is queued. The coroutine moves segment by segment in fixed-update
 * steps, and turns the graphics and hand pose toward each segment. At the end it takes the
 * matching reachable off the front of the queue. It touches that reachable and reports it as
 * reached, or reports it as removed when the walk was cancelled. It then sets _targetReached,
 * which the controller uses to enter the collect state. Cancel(true) from PlayerMovement stops the
 * walk in progress at its next step.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MoveState : IState
{
    readonly int HASH_SPEED = Animator.StringToHash("Speed");
    private readonly PlayerController _controller;
    private readonly Transform _transform;
    private readonly Animator _anim;
    private readonly AudioClip _steps;
    private readonly Transform _playerGraphics;

    /// <summary>
    /// This is the vector from the current path point to the next one, not a per-frame speed.
    /// </summary>
    private Vector2? _velocity;
    private Coroutine _moveCoroutine;
    private bool _targetReached;
    public bool ZeroMovement(Vector2 v) => (v.x == 0 && v.y== 0);
    private AudioSource _audioSource;

    /// <summary>
    /// Set by Cancel(true) while a walk runs. It is checked every step and reset once the walk
    /// reports its reachable as removed.
    /// </summary>
    private bool _firstMoveCancelled;
    public bool TargetReached => _targetReached;
    public MoveState(PlayerController controller, Animator anim, AudioClip steps, Transform playerGraphics)
    {
        _controller = controller;
        _anim = anim;
        _steps = steps;
        _playerGraphics = playerGraphics;
        _transform = controller.transform;
    }

    public void OnEnter()
    {
        PlayerMovement.OnCancelPressed += Cancel;

        // Проверка для случая, когда ShouldMove = false только из-за того, что очередь пуста
        if (_controller.Movement.PathsQueue.Count == 0) return;

        _audioSource = SceneSingleton<SoundManager>.I.PlaySound(_steps);
    }

    private void Cancel(bool firstMove)
    {
        if(_moveCoroutine != null)
        {
            // OR keeps a pending stop when a later cancel only removes a queued entry.
            _firstMoveCancelled = firstMove || _firstMoveCancelled;
        }
    }

    public void Tick()
    {
        // Берём следующий маршрут из очереди, если текущий пройден
        if(_controller.Movement.PathsQueue.Count > 0)
        {
            if (_moveCoroutine == null)
            {
                List<Vector2> path = _controller.Movement.PathsQueue.First();
                _controller.Movement.PathsQueue.Remove(path);
                var move = _controller.StartCoroutine(MoveThroughPath(path));
                // StartCoroutine runs up to the first yield, so a path needing no steps may
                // already have finished and set _targetReached. Storing null then leaves Tick free
                // to take the next path.
                _moveCoroutine = _targetReached ? null : move;
            }
        }
    }

    public void OnExit()
    {
        PlayerMovement.OnCancelPressed -= Cancel;
        _targetReached = false;
        SceneSingleton<SoundManager>.I.StopSound(_audioSource);
    }

    private IEnumerator MoveThroughPath(List<Vector2> path)
    {
        int pathIndex = 0;
        // The path needs at least two points.
        _velocity = path[pathIndex + 1] - path[pathIndex];
        bool shouldStop = false;
        while (pathIndex < path.Count - 1)
        {
            HandleHandVisuals();

            _anim.SetFloat(HASH_SPEED, 1f);
            // Each pass waits for a fixed update, so the step uses fixedDeltaTime. For example,
            // speed 3 with 0.02 seconds gives 0.06 units per step.
            float step = _controller.Movement.MovementSpeed * Time.fixedDeltaTime;
            // The target is the current position plus the segment vector, and is snapped to
            // exactly after the inner loop.
            Vector2 target = (Vector2)_transform.position + _velocity.Value;

            while (Vector2.Distance(_transform.position, target) >= 0.01f)
            {
                if (_firstMoveCancelled)
                {
                    shouldStop = true;
                    break;
                }

                _transform.position = Vector2.MoveTowards(
                    _transform.position,
                    target, step) ;
                yield return new WaitForFixedUpdate();
            }

            if (shouldStop) break;
            _transform.position = target;

            pathIndex++;

            // Stops after the last segment so the next line never reads past the end of the path.
            if(pathIndex + 1== path.Count) break;
            _velocity = path[pathIndex + 1] - path[pathIndex];
        }
        // Нужно чтобы переход на другую анимацию сработал
        _velocity = Vector2.zero;
        _anim.SetFloat(HASH_SPEED, 0f);

        // Reachables are queued in the same order as paths, so the front entry belongs to this
        // walk.
        var reachable = _controller.Movement.ReachablesQueue.First();
        _controller.Movement.ReachablesQueue.Remove(reachable);

        if (!_firstMoveCancelled)
        {
            reachable.TouchReachable();
            _controller.TargetReached(reachable);
        }
        else
        {
            _controller.Movement.TriggerReachableRemoved(reachable);
            _firstMoveCancelled = false;
        }

        // Both steps run whether the walk ended normally or was cancelled.
        _targetReached = true;
        _moveCoroutine = null;
    }

    /// <summary>
    /// Segments with a horizontal part under 0.12 keep the current facing. The pose chosen here is
    /// the one UpdateHandsPosition gives for the new facing. Moving left with slot 0 free gives
    /// HAND_R, because the flip itself happens a frame later. Only free slots 0 and 1 are handled.
    /// </summary>
    private void HandleHandVisuals()
    {
        if(Mathf.Abs(_velocity.Value.x) < 0.12f)
        {
            return;
        }
        
        if(Mathf.Sign(_velocity.Value.x) < 0f && !(Mathf.Approximately(0f, _velocity.Value.x)))
        {
            if (!SceneSingleton<PlayerSlots>.I.Full && !SceneSingleton<PlayerSlots>.I.Empty)
            {
                if (SceneSingleton<PlayerSlots>.I.GetFreeSlot() == 0)
                {
                    _anim.SetInteger(PlayerController.HASH_HANDS, PlayerController.HAND_R);
                }
                else if (SceneSingleton<PlayerSlots>.I.GetFreeSlot() == 1)
                {
                    _anim.SetInteger(PlayerController.HASH_HANDS, PlayerController.HAND_L);
                }
            }
        
            _controller.StartCoroutine(FlipAfterYield(true));


        } 
        else if (Mathf.Sign(_velocity.Value.x) > 0f && !(Mathf.Approximately(0f, _velocity.Value.x)))
        {
            if (!SceneSingleton<PlayerSlots>.I.Full && !SceneSingleton<PlayerSlots>.I.Empty)
            {
                if (SceneSingleton<PlayerSlots>.I.GetFreeSlot() == 0)
                {
                    _anim.SetInteger(PlayerController.HASH_HANDS, PlayerController.HAND_L);
                }
                else if (SceneSingleton<PlayerSlots>.I.GetFreeSlot() == 1)
                {
                    _anim.SetInteger(PlayerController.HASH_HANDS, PlayerController.HAND_R);
                }
            }
            _controller.StartCoroutine(FlipAfterYield(false));
        }
    }

    /// <summary>
    /// Waits one frame, then sets the x scale to -1 or 1 and the other axes to 1.
    /// </summary>
    private IEnumerator FlipAfterYield(bool negative = true)
    {
        yield return null;
        _playerGraphics.localScale = new Vector3(negative? -1 : 1, 1, 1);
    }
}
