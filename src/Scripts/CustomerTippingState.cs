/*
 * Handles the customer's tip after the order is done. OnEnter makes the customer unreachable,
 * shows the coin and starts two paths to the same payout: a click on the customer, or a timeout of
 * the configured wait. Whichever comes first unsubscribes the click handler so Tip runs once. The
 * payout is scored one second later, reachability is restored and TipTaken is raised for the state
 * machine.
 */
using System.Collections;
using UnityEngine;

public class CustomerTippingState : IState
{
    private CustomerController _controller;
    private Animator _anim;

    private Reachable _reachable;
    private Clickable _clickable;

    private ParticleSystem _vfx;
    private Coroutine _waitCoroutine;

    private CoinClicker _tipGraphics;
    private readonly AudioClip _coinSound;
    private readonly float _waitBeforeTip;

    public bool TipTaken { get; private set; }

    public CustomerTippingState(CustomerController controller, CoinClicker tipGraphics, AudioClip coinSound, float waitBeforeTip)
    {
        _controller = controller;
        _reachable = _controller.Reachable;
        _clickable = _controller.GetComponent<Clickable>();

        _tipGraphics = tipGraphics;
        _coinSound = coinSound;
        _waitBeforeTip = waitBeforeTip;
    }

    public void OnEnter()
    {
        _anim = _controller.Graphics.Animator;

        _reachable.ToggleReachability(false);
        _clickable.OnClicked += TipPlayer;

        _waitCoroutine = _controller.StartCoroutine(WaitBeforeTip());

        _tipGraphics.Toggle(true, 0);
    }

    IEnumerator WaitBeforeTip()
    {
        // The order is captured so that, once the wait ends, the coroutine can tell whether a
        // different customer now sits here.
        BaseCustomerOrder origOrder = _controller.CurOrder;

        yield return new WaitForSeconds(_waitBeforeTip);
        
        // Abort this if the customer leaves earlier
        if (origOrder != _controller.CurOrder)
        {
            yield break;
        }

        _clickable.OnClicked -= TipPlayer;

        Tip();
    }

    public void Tick()
    {
        
    }

    private void TipPlayer(Clickable clickable)
    {
        _clickable.OnClicked -= TipPlayer;
        // Stopping the timeout coroutine keeps the automatic tip from paying out a second time.
        _controller.StopCoroutine(_waitCoroutine);

        Tip();
    }

    public void Tip()
    {
        // Get the coins and add them to the score
        CalcualteCoinAmount(out int points, out int abilityPoints);
        // The coin graphic is turned off with the computed points, and the score itself is added
        // after the delay below.
        _tipGraphics.Toggle(false, points);
        SoundManager.I.PlaySound(_coinSound);

        _controller.StartCoroutine(WaitVFXAndTip(points, abilityPoints));
    }

    IEnumerator WaitVFXAndTip(int points, int abilityPoints)
    {
        yield return new WaitForSeconds(1.0f);
        GameManager.I.ModifyScore(points);
        GameManager.I.AddAbilityPoints(abilityPoints);
        _reachable.ToggleReachability(true);

        TipTaken = true;
    }

    /// <summary>
    /// The base amount is the order's tip plus the controller's bonus. A rich uncle who is served
    /// before the leave threshold pays double; otherwise the order's cost is subtracted. Other
    /// customers pay double in the green tier and half in the red tier, with the result truncated,
    /// and normal and comedian customers then give no ability points. For example, a tip of 30 with
    /// a bonus of 5 gives 70 in green and 17 in red, and a late rich uncle with a cost of 30 gives
    /// 5.
    /// </summary>
    private void CalcualteCoinAmount(out int points, out int abilityPoints)
    {
        points = _controller.CurOrder.TipAmount;
        points += _controller.BonusTip;

        abilityPoints = CustomerManager.I.AbilityPointIncrease;

        if (_controller.CurOrder.Type == CustomerType.RICH_UNCLE)
        {
            if (_controller.CurWaitTime < _controller.WaitTimings.leave)
            {
                points *= 2;
            }
            else
            {
                points -= _controller.CurOrder.CalculateCost();
            }
        }
        else if (_controller.CurWaitTime < _controller.WaitTimings.greenToYellow)
        {
            points *= 2;
        }
        else if (_controller.CurWaitTime >= _controller.WaitTimings.yellowToRed)
        {
            points = (int)(points * 0.5f);
            if (_controller.CurOrder.Type == CustomerType.NORMAL || _controller.CurOrder.Type == CustomerType.COMEDIAN)
            {
                abilityPoints = 0;
            }
        }
    }

    public void OnExit()
    {
        // Unsubscribing here as well covers leaving the state before either payout path has run.
        _clickable.OnClicked -= TipPlayer;
        _reachable.ToggleReachability(true);
        _tipGraphics.ToggleCoinGraphics(false);
        TipTaken = false;
    }
}
