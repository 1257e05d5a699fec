/*
 * Opens tooltips for a customer's current order when OrderClicker asks, and pauses the game by
 * setting timeScale to 0 while they are open. A click on this element closes the tooltip canvas
 * and every tooltip and sets timeScale back to 1.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class TooltipEnabler : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private RectTransform _tooltipCanvas;
    [SerializeField] private FoodTooltip[] _tooltips;

    private void Awake()
    {
        OrderClicker.OnTooltipRequested += EnableTooltip;
    }

    private void EnableTooltip(CustomerController controller)
    {
        // An airhead customer whose order views are hidden gets no tooltip.
        if (controller.CurOrder.Type == CustomerType.AIRHEAD && controller.AreOrderViewsHidden)
        {
            return;
        }

        _tooltipCanvas.gameObject.SetActive(true);

        if (controller.CurOrder.Type == CustomerType.RICH_UNCLE)
        {
            // A rich uncle's order shows only its first food.
            _tooltips[0].Init(controller.CurOrder.GetFoodRef(0));
        }
        else
        {
            string prevName = "";
            // A food with the same code name as the one before is skipped, but slots stay tied to
            // order positions. An order A, A, B fills slots 0 and 2, so the array needs a slot for
            // every position.
            for (int i = 0; i < controller.CurOrder.FoodOrderCount(); i++)
            {
                Food food = controller.CurOrder.GetFoodRef(i);

                if (!prevName.Equals(food.CodeName))
                {
                    _tooltips[i].Init(food);
                }

                prevName = food.CodeName;
            }
        }

        Time.timeScale = 0f;
    }

    public void DisableTooltip()
    {
        Time.timeScale = 1f;
        
        _tooltipCanvas.gameObject.SetActive(false);
        
        foreach (var tooltip in _tooltips)
        {
            tooltip.gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        OrderClicker.OnTooltipRequested -= EnableTooltip;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        DisableTooltip();
    }
}
