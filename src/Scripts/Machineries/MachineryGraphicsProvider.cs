/*
 * Selects tier graphics among this object's children, one child per tier index; an index at or
 * past the child count falls back to the last child.
 */
using UnityEngine;

public class MachineryGraphicsProvider : MonoBehaviour
{
    public Animator GetAnimator(int index)
    {
        // Only activates the chosen child and leaves the others as they are; hiding the rest is
        // left to SetGraphics.
        if (index >= transform.childCount)
        {
            transform.GetChild(transform.childCount - 1).gameObject.SetActive(true);
            return transform.GetChild(transform.childCount - 1).GetComponent<Animator>();
        }
        transform.GetChild(index).gameObject.SetActive(true);
        return transform.GetChild(index).GetComponent<Animator>();
    }

    public void SetGraphics(int index)
    {
        if (index >= transform.childCount)
        {
            // For example, with 3 children and index 5, children 0 and 1 are hidden and child 2 is
            // shown.
            for (int i = 0; i < transform.childCount - 1; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
            transform.GetChild(transform.childCount - 1).gameObject.SetActive(true);
            return;
        }
        // Otherwise exactly the child at the index is shown and every other child is hidden.
        for (int j = 0; j < transform.childCount; j++)
        {
            if (index == j)
            {
                transform.GetChild(j).gameObject.SetActive(true);
            }
            else
            {
                transform.GetChild(j).gameObject.SetActive(false);
            }
        }
    }
}
