/*
 * Drives one entry in a language-selection menu. Awake wires the click listener, and Init then
 * copies the language's three sprites onto the button. Init also hides the check mark unless this
 * is the current language and starts a coroutine that deactivates the button if no locale exists
 * for it. A click asks for confirmation through PromptMenu when a GameplayMenu instance is live,
 * and otherwise applies at once. Applying copies this button's sprites onto the menu-opening
 * button, loads the locale and closes the top menu. It then restarts gameplay or reruns the
 * Loader.
 */
using System;
using System.Collections;
using Belmera.Common.Localization;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class LanguageButton : MonoBehaviour
{
    [SerializeField] private Image _checkedImage;
    [SerializeField, LocalizationKey] private string _restartPrompt;
    
    private Button _button;
    private SystemLanguage _language;
    private Button _openMenuButton;

    [Obsolete]
    private void Awake()
    {
        _button = GetComponent<Button>();
        _button.onClick.AddListener(ChangeLanguage);
    }

    [Obsolete]
    public void Init(Button openMenuButton, LanguageIcons.LanguageIcon icon)
    {
        _language = icon.Language;
        // The coroutine reads _language, which is assigned on the line above, so the two lines
        // must stay in this order.
        StartCoroutine(CheckPresentLocales());
        _openMenuButton = openMenuButton;

        _button.image.sprite = icon.BtnNormal;
        var st = _button.spriteState;
        st.highlightedSprite = icon.BtnHover;
        st.pressedSprite = icon.BtnPressed;
        _button.spriteState = st;

        if (LocalizationManager.CurrentLanguage != _language)
        {
            _checkedImage.color = Color.clear;
        }
    }

    [Obsolete]
    private IEnumerator CheckPresentLocales()
    {
        // A language already listed skips the lookup. Otherwise CheckExistingLocales is awaited
        // and the list is tested again.
        if (LocalizationManager.PresentLocales.Contains(_language)) yield break;

        yield return LocalizationManager.CheckExistingLocales(_language);

        if (!LocalizationManager.PresentLocales.Contains(_language))
        {
            gameObject.SetActive(false);
        }
    }

    [Obsolete]
    public void ChangeLanguage()
    {
        // Mirrors the chosen language's normal, hover and pressed sprites onto the menu-opening
        // button, so that button shows the new selection.
        void ConfirmChange()
        {
            _openMenuButton.image.sprite = _button.image.sprite;
            var st = _openMenuButton.spriteState;
            st.highlightedSprite = _button.spriteState.highlightedSprite;
            st.pressedSprite = _button.spriteState.pressedSprite;
            _openMenuButton.spriteState = st;
            StartCoroutine(WaitLocaleLoading());
        }

        // Uses Unity's object bool check. With a live GameplayMenu the change goes through a
        // restart prompt, and ConfirmChange runs only if the user accepts.
        if (GameplayMenu.I)
        {
            StartCoroutine(PromptMenu.OpenAnimated());
            PromptMenu.I.SetPromptText(SceneSingleton<LocalizationManager>.I.GetString(_restartPrompt));
            PromptMenu.I.SetAction(ConfirmChange);
        }
        else
        {
            ConfirmChange();
        }
    }

    [Obsolete]
    private IEnumerator WaitLocaleLoading()
    {
        // The menu is closed and the scene reset only after the locale has finished loading.
        yield return StartCoroutine(LocalizationManager.LoadLocale(_language));

        MenuManager.I.CloseTopMenu();

        if (GameplayMenu.I)
        {
            GameplayMenu.Restart();
            SimpleMenu<SettingsMenu>.Hide();
            SimpleMenu<PauseMenu>.Hide();
        }
        else
        {
            // The true argument includes inactive objects in the search, so a disabled Loader is
            // still found.
            var loader = FindObjectOfType<Loader>(true);
            loader.Load();
        }
    }
}
