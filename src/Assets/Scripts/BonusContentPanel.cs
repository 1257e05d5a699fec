/*
 * Shows a panel with a localized header followed by a lock icon tag only when the active profile's
 * current restaurant is 3 and fewer than GameConstants.MAX_RESTAURANT restaurants are available;
 * otherwise the panel hides itself. It checks again on Awake and on every restaurant transition,
 * and unsubscribes on destroy.
 */
using TMPro;
using Belmera.Common.Localization;
using UnityEngine;

public class BonusContentPanel : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _header;

    [LocalizationKey]
    [SerializeField] private string _headerKey;

    [SerializeField] private string _lockIconTag = "<icon = ...>";

    private void Awake()
    {
        RestaurantSelectMenu.OnRestaurantTransitioned += UpdatePanelStatus;
        UpdatePanelStatus();
    }

    public void UpdatePanelStatus()
    {
        var curRestaurant = ProfileManager.GetDataFromActiveProfile("current_restaurant");
        var avaibleRestaurants = ProfileManager.GetDataFromActiveProfile("available_restaurants");

        // The profile values are nullable; a missing entry makes these lifted comparisons false,
        // so the panel hides.
        if (curRestaurant == 3 && avaibleRestaurants < GameConstants.MAX_RESTAURANT)
        {
            _header.text = SceneSingleton<LocalizationManager>.I.GetString(_headerKey) + " " + _lockIconTag;
            this.gameObject.SetActive(true);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        RestaurantSelectMenu.OnRestaurantTransitioned -= UpdatePanelStatus;
    }
}
