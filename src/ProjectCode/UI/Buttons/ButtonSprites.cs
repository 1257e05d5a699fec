/*
 * Holds four sprites for a button's normal, pressed, hover and disabled states, exposed read-only.
 * LevelButton builds a SpriteState from them.
 */
using System;
using UnityEngine;

[Serializable]
public class ButtonSprites
{
    public Sprite Normal => _normal;
    public Sprite Pressed => _pressed;
    public Sprite Hover => _hover;
    public Sprite Disabled => _disabled;
    
    [SerializeField] private Sprite _normal;
    [SerializeField] private Sprite _pressed;
    [SerializeField] private Sprite _hover;
    [SerializeField] private Sprite _disabled;
}
