/*
 * Ability that gives each raw food container in the scene a premium counter of _numOfPremiums when
 * activated. Init collects the Clickable of every RawFoodContainer found, and PlayEffect sets the
 * counter on each one that still exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class PremiumAbility : Ability
{
    [SerializeField] private int _numOfPremiums = 2;

    private readonly List<Clickable> _containerClickables = new();

    protected override void PlayEffect()
    {
        foreach (Clickable container in _containerClickables)
        {
            // Unity's null check skips containers destroyed since Init.
            if (container != null)
            {
                container.GetComponent<RawFoodContainer>().SetPremiumCounter(_numOfPremiums);
            }
        }
    }

    /// <summary>
    /// Click handler that sets the counter on the clicked container, then unsubscribes itself from
    /// every container and restores their reachability.
    /// </summary>
    private void SetPremiumCounter(Clickable target)
    {
        target.GetComponent<RawFoodContainer>().SetPremiumCounter(_numOfPremiums);

        foreach (Clickable container in _containerClickables)
        {
            if(container != null)
            {
                container.OnClicked -= SetPremiumCounter;
                if (container.GetComponent<Reachable>() != null)
                {
                    container.GetComponent<Reachable>().ToggleReachability(true);
                }
            }
        }
    }

    public override void Init()
    {
        foreach (RawFoodContainer container in FindObjectsOfType<RawFoodContainer>())
        {
            _containerClickables.Add(container.GetComponent<Clickable>());
        }
    }
}
