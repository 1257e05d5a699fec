/*
 * Exposes a help entry's image, name and content text fields, and its HelpViewMenu.HelpViewType,
 * all set in the inspector, for other code to fill.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HelpEntryView : MonoBehaviour
{
    [SerializeField] private Image _graphic;
    [SerializeField] private TextMeshProUGUI _name;
    [SerializeField] private TextMeshProUGUI _content;
    [SerializeField] private HelpViewMenu.HelpViewType _type;
    public TextMeshProUGUI Name => _name;
    public TextMeshProUGUI Content => _content;
    public Image Graphic => _graphic;

    public HelpViewMenu.HelpViewType Type => _type;

}
