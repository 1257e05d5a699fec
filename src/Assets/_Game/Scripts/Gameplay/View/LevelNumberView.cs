/*
 * Shows the level number by taking the last space-separated word of the loaded config's asset
 * name; "Level 12" becomes "12". It listens to Loader.OnLoaded from Awake until OnDestroy.
 */
using System.Linq;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class LevelNumberView : MonoBehaviour
{
    private TextMeshProUGUI _text;

    private void Awake()
    {
        _text = GetComponent<TextMeshProUGUI>();
        Loader.OnLoaded += SetLevelNumber;
    }

    private void SetLevelNumber(BaseLevelConfig config)
    {
        _text.text = config.name.Split(' ').Last();
    }

    private void OnDestroy()
    {
        Loader.OnLoaded -= SetLevelNumber;
    }
}
