/*
 * Runs a customer's brief finishing step after the last food is served. OnEnter plays the rich
 * uncle sound for that type, hides the progress bar and increments the active profile's service
 * counters. Tick counts up to the clip length and then raises ShouldTip for the caller's state
 * machine, and OnExit stops the blinker and clears the flag.
 */
using UnityEngine;

class CustomerCompletingOrderState : IState
{
    private CustomerController _controller;

    private float _timer;
    private float _clipLength;
    private readonly AudioClip _richUncleSpecial;

    public bool ShouldTip { get; internal set; }

    public CustomerCompletingOrderState(CustomerController controller, float clipLength, AudioClip richUncleSpecial)
    {
        _controller = controller;
        _clipLength = clipLength;
        _richUncleSpecial = richUncleSpecial;
    }

    public void OnEnter()
    {
        if (_controller.CurOrder.Type == CustomerType.RICH_UNCLE)
        {
            SoundManager.I.PlaySound(_richUncleSpecial);
        }

        _controller.ToggleProgressBar(false);
        // The green-service counter only grows when the order was finished before the wait time
        // crossed the green-to-yellow threshold.
        if (_controller.CurWaitTime < _controller.WaitTimings.greenToYellow)
        {
            float? customerServiceGreen = ProfileManager.GetDataFromActiveProfile("cust_serv_green");
            // Reading Value assumes the active profile already holds this key, since the lookup
            // returns a nullable float.
            ProfileManager.SaveDataToActiveProfile("cust_serv_green", customerServiceGreen.Value + 1);
        }
        float? customerService = ProfileManager.GetDataFromActiveProfile("cust_serv");
        ProfileManager.SaveDataToActiveProfile("cust_serv", customerService.Value + 1);
        
    }

    public void Tick()
    {
        _timer += Time.deltaTime;
        // The timer builds up from frame deltas and trips only once strictly past the clip length,
        // then restarts from zero.
        if (_timer > _clipLength)
        {
            _timer = 0;

            ShouldTip = true;
        }
    }

    public void OnExit()
    {
        _controller.StopBlinker();

        ShouldTip = false;
    }
}
