/*
 * Exposes a comic entry's button and image; Enable makes the button clickable and swaps in the
 * enabled sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComicPlayer : MonoBehaviour
{
    [SerializeField] private Button _button;
    [SerializeField] private Image _image;
    [SerializeField] private Sprite _enabledSprite;

    public Button Button => _button;
    public Image Image => _image;

    public void Enable()
    {
        _button.interactable = true;
        _image.sprite = _enabledSprite;
    }
}
