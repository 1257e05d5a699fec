/*
 * Progress bar over a machine that shows the food being processed and switches between preparing
 * and burning sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class FoodProgressView : MonoBehaviour
{
    [SerializeField] Sprite _burningProgress;
    [SerializeField] Sprite _preparingBack;
    [SerializeField] Sprite _preparingProgress;

    [SerializeField] Image _back;
    [SerializeField] Image _progressBar;
    [SerializeField] Image _burningIcon;
    [SerializeField] FoodView _foodView;


    /// <summary>
    /// Burn mode keeps the current back sprite and only swaps in the burning bar and icon.
    /// Preparing mode also resets the back sprite and the food image's alpha to 1. Both restart the
    /// fill at 0.
    /// </summary>
    public void Init(in string foodName, bool burn = false)
    {
        if(burn)
        {
            _burningIcon.gameObject.SetActive(true);
            _progressBar.sprite = _burningProgress;
        }
        else
        {
            _burningIcon.gameObject.SetActive(false);
            _back.sprite = _preparingBack;
            _progressBar.sprite = _preparingProgress;
            _foodView.ChangeImageAlpha(1f);
        }
        _foodView.SetView(foodName);
        _progressBar.gameObject.SetActive(true);
        _progressBar.fillAmount = 0;
    }

    /// <summary>
    /// Callers pass timer / duration.
    /// </summary>
    public void UpdateProgress(float amount)
    {
        _progressBar.fillAmount = amount; //progress
    }

    public void Toggle(bool toggle)
    {
        this.gameObject.SetActive(toggle);
    }
}
