/*
 * Sets the language-menu button's sprites to those of the current language once localization is
 * initialized. When only one language exists, it hides the button instead.
 */
using System.Collections;
using Belmera.Common.Localization;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class LanguageOpenMenuButton : MonoBehaviour
{
    [SerializeField] private LanguageIcons _icons;
    
    private Button _button;
  
    private IEnumerator Start()
    {
        _button = GetComponent<Button>();
      
        if (LocalizationManager.HaveSingleLanguage)
        {
            gameObject.SetActive(false);
            yield break;
        }

        // Polls once at each frame end until LocalizationManager reports it is initialized, so
        // CurrentLanguage is valid before the icon lookup.
        var wait = new WaitForEndOfFrame();
        while (!LocalizationManager.IsInited)
        {
            yield return wait;
        }
      
        var icon = _icons.Find(LocalizationManager.CurrentLanguage);
        // A missing icon leaves the button's existing sprites in place and only logs an error.
        if (icon != null)
        {
            _button.image.sprite = icon.BtnNormal;
            var st = _button.spriteState;
            st.pressedSprite = icon.BtnPressed;
            st.highlightedSprite = icon.BtnHover;
            _button.spriteState = st;
        }
        else
        {
            Debug.LogError("The default locale is not present in collection.");
        }
    }
}
