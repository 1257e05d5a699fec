/*
 * Empty ScriptableObject whose asset instances serve as identity keys for foods.
 */
using UnityEngine;
[CreateAssetMenu(menuName = "Game/FoodReference")]

public class FoodReference : ScriptableObject
{
    
}
