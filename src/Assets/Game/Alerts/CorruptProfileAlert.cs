/*
 * Alert whose localized text has the profile name substituted for %PLAYER_NAME%, and which hides
 * itself when any pointer press lands on it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Localization = Belmera.Common.Localization;

public class CorruptProfileAlert : MonoBehaviour, IPointerDownHandler
{
    [SerializeField] private TextMeshProUGUI _content;
    [SerializeField] [Localization.LocalizationKey] private string _alertKey;

    public void SetProfileName(string name)
    {
        _content.text = Localization.LocalizationManager.I.GetString(_alertKey).Replace("%PLAYER_NAME%", name);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        gameObject.SetActive(false);
    }
}
