/*
 * Makes the player wait for the length of the collect clip, then raises CollectEnded so
 * PlayerController's transitions can leave the state. OnExit clears the flag again.
 */
using UnityEngine;
using UnityEngine.UI;


internal class CollectState : IState
{
    private readonly int _hashEndCollect;
    private readonly PlayerController _controller;
    private readonly Animator _anim;
        
    private float _clipLength;
    private float _timer;
    public bool CollectEnded { get; private set; }
    public CollectState(PlayerController controller, Animator anim)
    {
        _hashEndCollect = Animator.StringToHash("EndCollect");
        _anim = anim;
        _controller = controller;
    }

    public void OnEnter()
    {
        _clipLength = _controller.CalculateCollectClipLength();
    }

    public void Tick()
    {
        _timer += Time.deltaTime;
        // After the limit passes, the timer resets to 0, so the next collect counts from zero. The
        // flag stays true until OnExit.
        if(_timer > _clipLength)
        {
            _timer = 0;
            CollectEnded = true;
        }
    }

    public void OnExit()
    {
        CollectEnded = false;
    }
}
