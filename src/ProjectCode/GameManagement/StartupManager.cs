/*
 * Applies saved settings when the scene starts and seeds a newly created profile. Start subscribes
 * to cursor changes. With no active profile it uses volume 1 and the custom cursor; otherwise it
 * applies fullscreen, the cursor choice and both volumes from the profile. While the component is
 * enabled, profile creation triggers InitPersistentData. That method writes starting progress
 * keys, clears the Blackboard's achieved flags and counters, and sets every upgrade key to 0. It
 * also writes -1 for every level and then applies the cursor and fullscreen.
 */
using System.Collections.Generic;
using UnityEngine;

public class StartupManager : MonoBehaviour
{
    [SerializeField] private List<RestaurantUpgradeTable> _upgradeTables;
    [SerializeField] private Blackboard _blackboard;
    [SerializeField] private Texture2D _cursorTexture;
    [SerializeField] private Vector2 _hotSpot = Vector2.zero;
    
    private void OnEnable()
    {
        // This handler exists only between OnEnable and OnDisable, so seeding happens only while
        // the component is enabled. The cursor handler instead lives from Start until OnDestroy.
        ProfileManager.OnPlayerProfileCreated += InitPersistentData;
    }

    private void Start()
    {
        SettingsMenu.OnCursorChanged += UpdateCursor;
        var profile = ProfileManager.I.GetActiveProfile();
        
        if (profile == null)
        {
            SceneSingleton<MusicManager>.I.SetMusicVolume(1f);
            SceneSingleton<SoundManager>.I.SetSoundVolume(1f);
            UpdateCursor(true);
            return;
        }
        
        SettingsMenu.SetFullscreen();
        // When SystemCursor is true the OS cursor is kept, so the custom texture is applied only
        // when it is false.
        UpdateCursor(!profile.SystemCursor);
        
        SceneSingleton<MusicManager>.I.SetMusicVolume(profile.MusicVolume);
        SceneSingleton<SoundManager>.I.SetSoundVolume(profile.SoundVolume);
    }

    private void UpdateCursor(bool toggle)
    {
        // ForceSoftware makes Unity draw the cursor in software instead of using the hardware
        // cursor.
        var cursorMode = CursorMode.ForceSoftware;
        
        if (toggle)
        {
            Cursor.SetCursor(_cursorTexture, _hotSpot, cursorMode);
        }
        else
        {
            // A null texture restores the default cursor.
            Cursor.SetCursor(null, _hotSpot, cursorMode);
        }
    }

    private void InitPersistentData()
    {
        // A new profile starts at restaurant 0 and level 0, with one restaurant available and a
        // zero balance.
        ProfileManager.SaveDataToActiveProfile("current_restaurant", 0);
        ProfileManager.SaveDataToActiveProfile("current_level", 0);
        ProfileManager.SaveDataToActiveProfile("available_restaurants", 1);
        ProfileManager.SaveDataToActiveProfile("Balance", 0);
        ProfileManager.SaveDataToActiveProfile("tutorial", 1);
        ProfileManager.SaveDataToActiveProfile("timer", 1);

        InitAchievementsData();
        InitUpgradeData();
        InitLevelData();
        var toggle = !ProfileManager.I.GetActiveProfile().SystemCursor;
        UpdateCursor(toggle);
        SettingsMenu.SetFullscreen();
    }
    
    /// <summary>
    /// This is actually not achievement init data, mind you - it's progress, hardcoded in Blackboard.
    /// I kept the name because there's nothing better than I could've come up with it.
    /// </summary>
    private void InitAchievementsData()
    {
        _blackboard.Reset();
        ProfileManager.SaveDataToActiveProfile("cust_serv_green", 0);
        ProfileManager.SaveDataToActiveProfile("cust_serv", 0);
    }

    private void InitLevelData()
    {
        // Writes -1 for every restaurant and level pair. For example, 3 restaurants with 10 levels
        // each give 30 writes.
        for (var c = 0; c < GameConstants.MAX_RESTAURANT; c++)
        {
            for (var i = 0; i < GameConstants.MAX_LEVEL; i++)
            {
                ProfileManager.SaveLevelDataToActiveProfile(c, i, -1);
            }
        }
    }

    private void InitUpgradeData()
    {
        // Seeds each upgrade key of each table at 0. A key present in two tables is simply written
        // twice.
        foreach (var res in _upgradeTables)
        {
            foreach (var name in res.Names)
            {
                ProfileManager.SaveDataToActiveProfile(name, 0);
            }
        }
    }
    
    private void OnDisable()
    {
        ProfileManager.OnPlayerProfileCreated -= InitPersistentData;
    }

    private void OnDestroy()
    {
        SettingsMenu.OnCursorChanged -= UpdateCursor;
    }
}
