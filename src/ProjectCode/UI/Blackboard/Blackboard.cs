/*
 * Stores achievement descriptions as an asset and evaluates them against the active profile. After
 * each level scene unloads, every description is re-evaluated and subscribers are told whether any
 * became achieved during that pass. UpdateAchievementProgress evaluates in the same way while
 * setting the sprites of the view at the same array index. Each result is saved under the
 * description's HeaderKey as 1 or 0. A stored 1 short-circuits later evaluation.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[DefaultExecutionOrder(0)]
[CreateAssetMenu(menuName = "Game/Blackboard")]
public class Blackboard : ScriptableObject
{
    public static event Action<bool> OnNewAchivementAcquired;
    
    [SerializeField] private AchievementDescription[] _descriptions;
    private Profile _profile;

    /// <summary>
    /// A ScriptableObject's OnEnable runs when the asset loads, so these subscriptions last until
    /// OnDestroy removes them.
    /// </summary>
    private void OnEnable()
    {
        ProfileManager.OnPlayerProfileCreated += InitProfile;
        LevelManager.OnLevelSceneUnloaded += CheckAchievementProgress;
    }

    private void InitProfile()
    {
        _profile = ProfileManager.I.GetActiveProfile();
    }

    private void CheckAchievementProgress(int arg1, int arg2)
    {
        // Skips the pass entirely when there is no profile manager or no active profile.
        if (ProfileManager.I == null || ProfileManager.I.GetActiveProfile() == null) return;
        var earned = false;
        for (var i = 0; i < _descriptions.Length; i++)
        {
            // The call comes before the ||, so every description is evaluated and saved even after
            // one returns true.
            earned = UpdateAchievementStatus(_descriptions[i]) || earned;
        }
        
        OnNewAchivementAcquired?.Invoke(earned);
    }

    public void UpdateAchievementProgress(BlackboardItemView[] _achievementViews)
    {
        for (var i = 0; i < _descriptions.Length; i++)
        {
            // _achievementViews must be at least as long as _descriptions, because view i shows
            // description i.
            var graphics = _achievementViews[i];
            var info = _descriptions[i];
            UpdateAchievementStatus(info);
            
            graphics.Graphics.sprite = info.Achieved ? info.EnabledSprite : info.DisabledSprite;
            // When no sprite exists for the current state, the image is hidden and stops catching
            // clicks.
            if (graphics.Graphics.sprite == null)
            {
                graphics.Graphics.color = Color.clear;
                graphics.Graphics.raycastTarget = false;
            }

            if (graphics.GraphicsAdditional != null)
            {
                graphics.GraphicsAdditional.sprite = info.Achieved ? info.EnabledSpriteAdd : null;
                if (graphics.GraphicsAdditional.sprite == null)
                {
                    graphics.GraphicsAdditional.color = Color.clear;
                    graphics.GraphicsAdditional.raycastTarget = false;
                }
            }
        }
    }

    public AchievementDescription GetInfo(int index)
    {
        return _descriptions[index];
    }

    private bool UpdateAchievementStatus(AchievementDescription desc)
    {
        var value = ProfileManager.GetDataFromActiveProfile(desc.HeaderKey);
        // An already-saved achievement returns false, so it is never reported as new on later
        // passes.
        if (value != null && value.Value == 1)
        {
            desc.Achieved = true;
            return false;
        }
        
        switch (desc.Type)
        {
            case AchievementDescription.AchievementType.STARS:
                // A Restaurant of -1 leaves Achieved unchanged, and that value is still saved
                // below.
                if (desc.Restaurant != -1)
                {
                    _profile = ProfileManager.I.GetActiveProfile();
                    var stars = 0;
                    foreach (var score in _profile.LevelScoreDataCollection
                        .Where(ld => ld.Restaurant == desc.Restaurant && ld.Stars != -1)
                        .Select(ld => ld.Stars))
                    {
                        // Each level with stars other than -1 adds score + 1. For example, stored
                        // stars of 0, 2 and -1 give 1 + 3 = 4.
                        stars += score + 1;
                    }

                    desc.Achieved = stars >= desc.Requirement;
                }
                break;
            case AchievementDescription.AchievementType.HOB:
                var hobValue = ProfileManager.GetDataFromActiveProfile(desc.HeaderKey);
                // A stored 0.5 also counts, and the save below then overwrites it with 1.
                desc.Achieved = hobValue != null && (hobValue.Value == 1 || hobValue.Value == 0.5f);
                break;
            case AchievementDescription.AchievementType.CUSTOMER:
                var customers = ProfileManager.GetDataFromActiveProfile("cust_serv");
                desc.Achieved = customers.Value >= desc.Requirement;
                break;
            case AchievementDescription.AchievementType.CUSTOMER_GREEN:
                var customersGreen = ProfileManager.GetDataFromActiveProfile("cust_serv_green");
                desc.Achieved = customersGreen.Value >= desc.Requirement;
                break;
            case AchievementDescription.AchievementType.MONEY:
                var balance = ProfileManager.GetDataFromActiveProfile("Balance");
                desc.Achieved = (balance >= desc.Requirement);
                break;
            case AchievementDescription.AchievementType.FINISH:
                _profile = ProfileManager.I.GetActiveProfile();
                // All returns true on an empty collection.
                var full = _profile.LevelScoreDataCollection.All(ld => ld.Stars != -1);
                desc.Achieved = full;
                break;
            case AchievementDescription.AchievementType.ALL_HOBS:
                // Only HOB entries whose stored value is exactly 1 count toward this result.
                var all = _descriptions.Where(d => d.Type == AchievementDescription.AchievementType.HOB)
                    .All(d => ProfileManager.GetDataFromActiveProfile(d.HeaderKey) != null && ProfileManager.GetDataFromActiveProfile(d.HeaderKey).Value == 1);
                    
                desc.Achieved = all;
                break;
        }
        // Every outcome, false included, is written and followed by a SaveActiveProfile call, so
        // each description evaluated here causes one save.
        ProfileManager.SaveDataToActiveProfile(desc.HeaderKey, desc.Achieved ? 1 : 0);
        ProfileManager.I.SaveActiveProfile();
        return desc.Achieved;
    }

    /// <summary>
    /// Clears only the in-memory flags. StartupManager calls this when a profile is created.
    /// </summary>
    public void Reset()
    {
        foreach (var d in _descriptions)
        {
            d.Achieved = false;
        }
    }

    private void OnDestroy()
    {
        LevelManager.OnLevelSceneUnloaded -= CheckAchievementProgress;
        ProfileManager.OnPlayerProfileCreated -= InitProfile;
    }
}
