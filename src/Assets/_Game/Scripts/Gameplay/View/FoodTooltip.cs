/*
 * Fills a tooltip with a food's plated sprite and its instruction icons, and shows itself only
 * when the food has at least one instruction. Instruction icons go in even slots, and each odd
 * slot between them is switched on as well. The layout is rebuilt a frame later. Disabling the
 * tooltip hides every slot again, so each Init starts from empty.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FoodTooltip : MonoBehaviour
{
    [SerializeField] private Image _foodImage;
    [SerializeField] private Image[] _instructions;
    [SerializeField] private float _targetHeight = 124f;

    public void Init(Food food)
    {
        if (food.Instructions.Length == 0)
        {
            return;
        }

        gameObject.SetActive(true);

        _foodImage.sprite = food.PlatedSprite;
        for (var i = 0; i < _instructions.Length; i++)
        {
            _instructions[i].gameObject.SetActive(true);
            // Slot i gets instruction i/2. For two instructions and five slots: slot 0 gets
            // instruction 0, slot 1 is only shown, slot 2 gets instruction 1, then 2/2+1 >= 2
            // stops the loop, leaving slots 3 and 4 hidden.
            if (i % 2 != 0) continue;
            
            food.Instructions[i / 2].SetIcon(_instructions[i], _targetHeight);
            
            if (i / 2 + 1 >= food.Instructions.Length)
            {
                break;
            }
        }
        
        StartCoroutine(UpdateLayoutAfterYield());
    }

    /// <summary>
    /// Waiting a frame lets the newly set sprites and sizes apply before the root and each direct
    /// child are forced to recompute their layout.
    /// </summary>
    private IEnumerator UpdateLayoutAfterYield()
    {
        yield return null;
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
        foreach (RectTransform child in transform)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(child);
        }
    }

    private void OnDisable()
    {
        foreach (var instruction in _instructions)
        {
            instruction.gameObject.SetActive(false);
        }
    }
}
