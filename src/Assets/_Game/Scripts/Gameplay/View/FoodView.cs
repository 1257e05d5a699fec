/*
 * Shows a food's sprite by its code name on a SpriteRenderer, a UI Image, or both on the same
 * object, using the FoodDB handed in through SetFoodDB.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FoodView : MonoBehaviour
{
    private FoodDB _foodGraphics;
    private SpriteRenderer _renderer;
    private Image _image;

    private void Awake()
    {
        _renderer = GetComponent<SpriteRenderer>();
        _image = GetComponent<Image>();
    }

    public void SetFoodDB(FoodDB db)
    {
        _foodGraphics = db;
    }
    
    /// <summary>
    /// SetFoodDB must have been called before this is given a non-empty name. A null or empty name
    /// clears the sprite on whichever renderers exist and returns before any lookup.
    /// </summary>
    public void SetView(in string foodName, bool plated = false)
    {
        if (_renderer == null && _image == null)
        {
            throw new NullReferenceException($"FoodView was not provided with SpriteRenderer nor Image");
        }
        
        if (string.IsNullOrEmpty(foodName))
        {
            if (_renderer != null)
            {
                _renderer.sprite = null;
            }

            if (_image != null)
            {
                _image.sprite = null;
            }
            
            return;
        }

        if (_renderer != null)
        {
            _renderer.sprite = _foodGraphics.GetFoodGraphics(foodName, plated);
        }
        if (_image != null)
        {
            // The drink check asks GameManager's FoodDB, not the one given to SetFoodDB. Drinks
            // sit at the anchor, and other food is raised 8 units.
            if (SceneSingleton<GameManager>.I.FoodDB.FindFood(foodName).IsDrink)
            {
                _image.rectTransform.anchoredPosition = Vector2.zero;
            }
            else
            {
                _image.rectTransform.anchoredPosition = Vector2.up * 8f;
            }
            _image.sprite = _foodGraphics.GetFoodGraphics( foodName, plated);
        }
    }

    public void ChangeImageAlpha(float value)
    {
        if (_image != null)
        {
            // A zero-length cross-fade applies the alpha at once, and it works even while
            // timeScale is 0.
            _image.CrossFadeAlpha(value, 0f, ignoreTimeScale: true);
        }
    }
}
