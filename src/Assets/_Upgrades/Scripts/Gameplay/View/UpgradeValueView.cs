/*
 * Tells the upgrade shop menu to update the description of its selected entry, passing true when
 * the pointer enters this element and false when it leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UpgradeValueView : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public void OnPointerEnter(PointerEventData eventData)
    {
        Menu<UpgradeShopMenu>.I.UpdateDescription(Menu<UpgradeShopMenu>.I.SelectedIndex, true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Menu<UpgradeShopMenu>.I.UpdateDescription(Menu<UpgradeShopMenu>.I.SelectedIndex, false);
    }
}
