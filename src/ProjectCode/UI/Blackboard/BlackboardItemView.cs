/*
 * Represents a board tile that exposes its images to Blackboard. When clicked, it asks the parent
 * BlackboardMenu to open the achievement info for its index.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class BlackboardItemView : MonoBehaviour
{
    [SerializeField] private Image _graphicsAdditional;
    
    private Button _button;
    
    public Image Graphics { get; private set; }
    public Image GraphicsAdditional => _graphicsAdditional;
    
    private void Awake()
    {
        Graphics = GetComponent<Image>();
        // Clicks on pixels whose alpha is below 0.01 pass through the image. Unity needs the
        // texture to be readable for this check.
        Graphics.alphaHitTestMinimumThreshold = 0.01f;
        _button = GetComponent<Button>();
        
        var index = transform.GetSiblingIndex();
        // Sibling indices above 4 drop by one. For example, sibling 6 opens info 5, while siblings
        // 4 and 5 both open info 4.
        index = index > 4 ? index -= 1 : index; 
        _button.onClick.AddListener(() =>
        {
            GetComponentInParent<BlackboardMenu>().OpenAchievementInfo(index);
        });
    }
}
