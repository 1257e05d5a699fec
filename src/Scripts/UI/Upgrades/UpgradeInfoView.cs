/*
 * Exposes one upgrade's description text, value text and icon, set in the Inspector, as read-only
 * properties for other code to fill.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class UpgradeInfoView :MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _description;
    [SerializeField]
    private TextMeshProUGUI _descValue;
    [SerializeField]
    private Image _descIcon;

    public TextMeshProUGUI Description { get { return _description; } }
    public TextMeshProUGUI DescValue { get { return _descValue; } }
    public Image DescIcon { get { return _descIcon; } }
}
