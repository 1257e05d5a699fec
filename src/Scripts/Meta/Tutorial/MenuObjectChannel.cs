/*
 * An event-channel asset. SendTutorialSectionInstance passes a tutorial section to every current
 * subscriber of OnButtonRequested.
 */
using System;
using UnityEngine;
[CreateAssetMenu(menuName = "Menu/MenuObjectChannel")]
public class MenuObjectChannel : ScriptableObject
{
    public event Action<TutorialShopSection> OnButtonRequested;

    public void SendTutorialSectionInstance(TutorialShopSection section)
    {
        OnButtonRequested?.Invoke(section);
    }
}
