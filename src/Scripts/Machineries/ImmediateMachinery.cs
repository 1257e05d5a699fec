/*
 * Machine that, when reached, transforms a food in the player slots in place and then stays on
 * cooldown for a tier-dependent time. The idle state calls ReplaceFood and raises OnCooldown; the
 * cooldown state counts down and clears it, and this flag drives both transitions.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class ImmediateMachinery : MachineryController
{
    public bool OnCooldown { get; set; }
    public float CooldownTime => _cooldownTime;

    [SerializeField] private string _machineryType;
    [SerializeField] private AudioClip _audioClip;
    private float _cooldownTime;

    protected override void InitStateMachine()
    {
        void At(IState from, IState to, Func<bool> condition) => _stateMachine.AddTransition(from, to, condition);

        Func<bool> CooldownStarted() => () => OnCooldown;
        Func<bool> CooldownEnded() => () => !OnCooldown;

        _foodProgressView.UpdateProgress(_cooldownTime);

        var idle = new ImmediateIdleState(this, _anim);
        var cooldown = new ImmediateCooldownState(this, _anim, _foodProgressView, _audioClip);

        At(idle, cooldown, CooldownStarted());
        At(cooldown, idle, CooldownEnded());

        _stateMachine.SetState(idle);
    }

    public bool ReplaceFood()
    {
        // Looks for a slot whose food combined with this machinery type gives a processable id; a
        // null id means there is nothing to replace.
        var (id, index) = FindProcessableFoodInPlayerSlots(_machineryType);

        if (id == null)
        {
            return false;
        }
        // The new food keeps the old slot's PremiumCost and stores the cooldown time truncated to
        // an int, for example 2.7 becomes 2.
        FoodInfo foodInfo = new (id, SceneSingleton<PlayerSlots>.I[index].PremiumCost, (int)_cooldownTime);
        SceneSingleton<PlayerSlots>.I[index] = foodInfo;

        return true;
    }

    protected override void InitPersistentData()
    {
        base.InitPersistentData();

        // The key is the class name, the machinery type and a fixed suffix; index 0 of the tier
        // row is the cooldown time.
        string id = typeof(ImmediateMachinery).ToString() + "_" + _machineryType + "_cooldownTime";
        var (upgradeTier, _, upgradeTierIndex) = SceneSingleton<GameManager>.I.RestaurantUpgradeTable.GetUpgradeTier(id);
        _cooldownTime = upgradeTier[0];
        Tier = upgradeTierIndex;

        _graphicsProvider.SetGraphics(upgradeTierIndex);
        _anim = _graphicsProvider.GetAnimator(upgradeTierIndex);
    }
}
