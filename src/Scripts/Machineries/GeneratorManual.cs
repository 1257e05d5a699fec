/*
 * Manual generator: reaching it while idle requests cooking if it is below max, the cooking state
 * runs a timer for the cooking time, and the producing state waits for the end animation and then
 * refills.
 */
using System.Linq;
using UnityEngine;
using System;
using DG.Tweening;

public class GeneratorManual : GeneratorMachinery
{
    public override void GenerateFood()
    {
        // The count is set straight to the maximum, and then up to that many hidden objects with
        // an enabled SpriteRenderer are shown. For example, with a max of 3 and only two such
        // objects, two are shown while CurCount reads 3.
        CurCount = MaxCount;
        GameObject[] objects = _generatedObjects.Where(c => !c.gameObject.activeSelf && c.GetComponent<SpriteRenderer>().enabled).ToArray();

        for (int i = 0; i < CurCount && i < objects.Length; i++)
        {
            objects[i].gameObject.SetActive(true);
        }
    }

    protected override void InitStateMachine()
    {
        var idle = new GeneratorManualIdleState(this, _anim);
        var cooking = new GeneratorCookingState(_anim, _cookingTime, _foodProgressView, _workClip);
        var producing = new GeneratorProducingState(this, _anim);

        void At(IState from, IState to, Func<bool> condition) => _stateMachine.AddTransition(from, to, condition);

        At(idle, cooking, () => idle.ShouldCook);
        At(cooking, producing, () => cooking.Producing);
        // Leaving producing depends on GenerateFood having set CurCount to MaxCount.
        At(producing, idle, () => CurCount == MaxCount);

        _stateMachine.SetState(idle);
    }
}
