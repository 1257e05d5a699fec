/*
 * Shows one help page chosen by HelpViewType by filling scene HelpEntryView objects with the
 * localized entries of the matching HelpInfoSO. Each call hides every entry view, reactivates only
 * the ones it needs, resets the scroll area and sets the subheader. ShowAnotherView steps through
 * the pages in enum order.
 */
using System.Linq;
using RotaryHeart.Lib.SerializableDictionary;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HelpViewMenu : SimpleMenu<HelpViewMenu>
{
    [SerializeField]
    private SerializableDictionaryBase<HelpViewType, HelpInfoSO> _helpViews = new SerializableDictionaryBase<HelpViewType, HelpInfoSO>();
    [SerializeField]
    private Scrollbar _scrollBar;
    [SerializeField]
    private ScrollRect _scrollRect;

    private HelpInfoSO _curHelpSO;
    [SerializeField]
    private TextMeshProUGUI _subheader;

    private HelpEntryView[] _views;

    private int _curHelpView;

    public void SetHelpView(HelpViewType type)
    {
        _curHelpView = (int)type;
        InitViews(type);
        _curHelpSO = _helpViews[type];
        UpdateScrollElements(type);

        _subheader.text = _curHelpSO.SubheaderKey;

        // Views of this type are filled in order, so the scene needs at least as many of them as
        // the page has entries. Any extra views stay hidden.
        for (int i = 0; i < _curHelpSO.Entries.Count; i++)
        {
            HelpEntry entry = _curHelpSO.Entries[i];
            HelpEntryView view = _views[i];
            view.gameObject.SetActive(true);
            view.Content.text = entry.Content;
            view.Name.text = entry.Name;
            view.Graphic.sprite = entry.Graphic;
            view.Graphic.SetNativeSize();
        }
    }

    private void UpdateScrollElements(HelpViewType type)
    {
        if (type == HelpViewType.Cooking || type == HelpViewType.Abilities)
        {
            _scrollRect.verticalScrollbar = null;
            _scrollBar.gameObject.SetActive(false);
        }
        else
        {
            _scrollRect.verticalScrollbar = _scrollBar;
            _scrollBar.gameObject.SetActive(true);
        }
        // The position goes back to 0 and the layout is rebuilt, so a new page does not keep the
        // previous page's scroll offset.
        _scrollRect.verticalNormalizedPosition = 0;
        _scrollRect.Rebuild(CanvasUpdate.Prelayout);
    }

    private void InitViews(HelpViewType type)
    {
        _views = FindObjectsOfType<HelpEntryView>(true);
        foreach (HelpEntryView view in _views)
        {
            view.gameObject.SetActive(false);
        }

        _views = _views.Where(v => v.Type == type).ToArray();
    }

    public void ShowAnotherView(bool next)
    {
        if (next)
        {
            // Wraps around: with four pages, next from 3 gives 0 and previous from 0 gives 3. The
            // index is cast back to the enum, so the dictionary keys must cover 0 to Count - 1.
            _curHelpView = _curHelpView != _helpViews.Count - 1 ? ++_curHelpView : 0;
        }
        else
        {
            _curHelpView = _curHelpView != 0 ? --_curHelpView : _helpViews.Count - 1;
        }
        SetHelpView((HelpViewType)_curHelpView);
    }

    public enum HelpViewType
    {
        Customers,
        Cooking,
        Abilities,
        Other
    }
}
