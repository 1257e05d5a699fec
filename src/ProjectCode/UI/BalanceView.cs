/*
 * Shows the active profile's Balance as text behind a coin sprite tag. It plays a scale punch on
 * every refresh, which happens on Awake and after each purchase-button click.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BalanceView : MonoBehaviour
{
    [SerializeField] private Button _purchaseB;
    private TextMeshProUGUI _balance;
    private void Awake()
    {
        _balance = GetComponent<TextMeshProUGUI>();
        UpdateBalance();
        _purchaseB.onClick.AddListener(UpdateBalance);
    }

    public void UpdateBalance()
    {
        _balance.text = $"<sprite=\"coinwindow\" index=0>  {ProfileManager.GetDataFromActiveProfile("Balance").Value.ToString()}";    
        // Rewinds any running tween first, so repeated refreshes restart the punch from the
        // original scale instead of stacking.
        transform.DORewind();
        transform.DOPunchScale(Vector3.one * 0.095f, 0.5f, 10);
    }

    private void OnDestroy()
    {
        _purchaseB.onClick.RemoveListener(UpdateBalance);
    }
}
