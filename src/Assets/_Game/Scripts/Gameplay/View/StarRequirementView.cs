/*
 * Shows one star requirement as a scored or empty sprite and, when a child text exists, the
 * required number.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StarRequirementView : MonoBehaviour
{
    [SerializeField] private Sprite _scoredSprite;
    [SerializeField] private Sprite _empty;

    private TextMeshProUGUI _req;
    private Image _graphics;

    public TextMeshProUGUI Req => _req;
    public Image Graphics => _graphics;

    private void Awake()
    {
        _req = GetComponentInChildren<TextMeshProUGUI>();
        // GetComponentInChildren checks this object first, so an Image on the object itself is
        // picked before any child's.
        _graphics = GetComponentInChildren<Image>();
    }

    public void UpdateStarView(bool scored, int req)
    {
        _graphics.sprite = scored ? _scoredSprite : _empty;
        
        if (_req)
        {
            _req.text = req.ToString();
        }
    }
}
