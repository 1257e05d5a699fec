/*
 * Serializable data grouping a list of tutorial sections with a key and a kitchen object, each
 * exposed read-only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class OverseeringTutorial
{
    public List<TutorialSection> TutorialSections => _tutorialSections;
    [SerializeField] private List<TutorialSection> _tutorialSections;
    public string TutorialKey => _tutorialKey;
    [SerializeField] private string _tutorialKey;
    public GameObject OverrideKitchenObject => _overrideKitchenObject;
    [SerializeField] private GameObject _overrideKitchenObject;
}
