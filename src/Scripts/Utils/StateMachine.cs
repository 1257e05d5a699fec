/*
 * A state machine whose transitions are keyed by the source state's type. Any-transitions are
 * checked from every state. Each Tick takes the first satisfied any-transition, or else the first
 * satisfied transition of the current state, and then ticks the current state. Objects registered
 * with AddStateToDispose are disposed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class StateMachine
{
    private readonly Dictionary<Type, List<Transition>> _transitions = new ();
    private List<Transition> _currTransitions = new ();
    private readonly List<Transition> _anyTransitions = new ();
    private readonly List<IDisposable> _statesToDispose = new ();
    
    /// <summary>
    /// A shared empty list stands in for states with no registered transitions, so GetTransition
    /// can always iterate.
    /// </summary>
    private static readonly List<Transition> EmptyTransitions = new ();
    
    private IState _currState;
    
    public void Tick()
    {
        var transition = GetTransition();
        if (transition != null)
        {
            SetState(transition.To);
        }

        _currState?.Tick();
    }

    /// <summary>
    /// Setting the state already active does nothing, so OnExit and OnEnter do not rerun. The state
    /// must not be null, because its type is read.
    /// </summary>
    public void SetState(IState state)
    {
        if (state == _currState)
        {
            return;
        }

        _currState?.OnExit();
        _currState = state;

        // The lookup is by type, so two instances of one state class share the same transition
        // list.
        _transitions.TryGetValue(_currState.GetType(), out _currTransitions);
        if (_currTransitions == null) _currTransitions = EmptyTransitions;

        _currState?.OnEnter();
    }

    public void AddAnyTransition(IState to, Func<bool> predicate)
    {
        _anyTransitions.Add(new Transition(to, predicate));
    }

    public void AddTransition(IState from, IState to, Func<bool> predicate)
    {
        if (!_transitions.TryGetValue(from.GetType(), out var transitions))
        {
            transitions = new List<Transition>();
            _transitions[from.GetType()] = transitions;
        }

        transitions.Add(new Transition(to, predicate));
    }
    
    /// <summary>
    /// Any-transitions are checked before state transitions, each in the order added. An
    /// any-transition that stays true therefore blocks every state transition on every tick.
    /// </summary>
    private Transition GetTransition()
    {
        foreach (var transition in _anyTransitions)
        {
            if (transition.Condition.Invoke())
            {
                return transition;
            }
        }

        foreach (var transition in _currTransitions)
        {
            if (transition.Condition.Invoke())
            {
                return transition;
            }
        }

        return null;
    }

    public void AddStateToDispose(IDisposable state)
    {
        _statesToDispose.Add(state);
    }
    
    /// <summary>
    /// Disposes every registered object, but the list is not cleared.
    /// </summary>
    public void OnDestroy()
    {
        foreach (var disposable in _statesToDispose)
        {
            disposable.Dispose();
        }
    }
    
    private class Transition
    {
        public Func<bool> Condition { get; }
        public IState To { get; }

        public Transition(IState to, Func<bool> condition)
        {
            To = to;
            Condition = condition;
        }
    }
}
