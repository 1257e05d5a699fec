/*
 * Sets color saturation each time a level scene loads: 12 when current_restaurant is 4, otherwise
 * 25, including when that value is absent.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class PostProcessingController : MonoBehaviour
{
    [SerializeField] private Volume _volume;

    private ColorAdjustments _colorAdjustments;

    private void Awake()
    {
        // Subscribed here and removed in OnDestroy, so the static event keeps no handler on a
        // destroyed object.
        LevelManager.OnLevelSceneLoaded += UpdatePostProcessing;
    }

    private void UpdatePostProcessing(BaseLevelConfig obj)
    {
        _volume.profile.TryGet(out _colorAdjustments);
            
        if (ProfileManager.GetDataFromActiveProfile("current_restaurant") == 4)
        {
            _colorAdjustments.saturation.value = 12;
        }
        else
        {
            _colorAdjustments.saturation.value = 25;
        }
    }

    private void OnDestroy()
    {
        LevelManager.OnLevelSceneLoaded -= UpdatePostProcessing;
    }
}
