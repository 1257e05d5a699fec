/*
 * Alert shown once, when the player is in restaurant 3 and all restaurants are available. On each
 * restaurant transition it checks the profile and, if no BonusContent entry exists yet, shows its
 * CanvasGroup and saves that entry so it will not appear again for that profile. Any pointer press
 * then hides it and stops it from blocking input.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BonusUnlockAlert : MonoBehaviour, IPointerDownHandler
{
    private CanvasGroup _blocker;

    private void Awake()
    {
        _blocker = GetComponent<CanvasGroup>();
        RestaurantSelectMenu.OnRestaurantTransitioned += UpdatePanelStatus;
    }

    private void OnDestroy()
    {
        RestaurantSelectMenu.OnRestaurantTransitioned -= UpdatePanelStatus;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _blocker.alpha = 0f;
        _blocker.interactable = false;
        _blocker.blocksRaycasts = false;
    }

    private void UpdatePanelStatus()
    {
        var curRestaurant = ProfileManager.GetDataFromActiveProfile("current_restaurant");
        var avaibleRestaurants = ProfileManager.GetDataFromActiveProfile("available_restaurants");
        var bonusContentVisible = ProfileManager.GetDataFromActiveProfile("BonusContent");

        if (curRestaurant == 3 && avaibleRestaurants >= GameConstants.MAX_RESTAURANT && !bonusContentVisible.HasValue)
        {
            _blocker.alpha = 1f;
            _blocker.interactable = true;
            _blocker.blocksRaycasts = true;
            // Only the presence of this entry is checked, never the stored value.
            ProfileManager.SaveDataToActiveProfile("BonusContent", 1f);
        }
    }
}
