/*
 * Generator that produces food on its own. It cooks, then activates one more pooled food object,
 * until CurCount reaches MaxCount, then waits idle until the count drops. It starts directly in
 * the cooking state with the work animation on. While enabled, a player reach calls
 * TryPlaceFoodInEmptySlot.
 */
using System;
using System.Linq;
using UnityEngine;

public class GeneratorAutomatic : GeneratorMachinery
{
	public override void GenerateFood()
	{
		// CurCount never exceeds MaxCount; example: MaxCount 3, CurCount 3 stays 3.
		CurCount = Mathf.Min(MaxCount, CurCount + 1);

		_generatedObjects.Where(c => c.gameObject.activeSelf == false)
			.FirstOrDefault().gameObject.SetActive(true);
	}

	protected override void InitStateMachine()
	{
		GeneratorIdleState idle = new GeneratorIdleState(_anim);
		GeneratorCookingState cooking = new GeneratorCookingState(_anim, _cookingTime, _foodProgressView, _workClip);
		GeneratorProducingState producing = new GeneratorProducingState(this,  _anim);
		_stateMachine.AddTransition(idle, cooking, MaxNotReached());
		_stateMachine.AddTransition(cooking, idle, MaxReached());
		_stateMachine.AddTransition(cooking, producing, delegate { return cooking.Producing; });
		// A MaxCount of -1 sends producing back to idle after every item.
		_stateMachine.AddTransition(producing, idle, delegate { return MaxCount == -1 || MaxReached()(); });
		_stateMachine.AddTransition(producing, cooking, MaxNotReached());
		_stateMachine.SetState(cooking);
		_anim.SetBool(HASH_WORK, true);

		// Local functions return fresh closures, so each transition reads CurCount and MaxCount at
		// check time.
		Func<bool> MaxReached() => () => CurCount == MaxCount;
		Func<bool> MaxNotReached() => () => CurCount < MaxCount;
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		//if there's empty slots then place the food in the slot
		this.Reachable.OnPlayerReached += TryPlaceFoodInEmptySlot;
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		this.Reachable.OnPlayerReached -= TryPlaceFoodInEmptySlot;
	}

}
