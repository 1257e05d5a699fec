/*
 * Carries only a settable integer index on a UI object.
 */
using UnityEngine;
using UnityEngine.UI;

public class RestaurantMenuView : MonoBehaviour
{
    public int Index { get; set; }
}
