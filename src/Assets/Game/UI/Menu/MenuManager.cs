using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[DefaultExecutionOrder(-1001)]
public class MenuManager : MonoBehaviour
{
    [SerializeField] private Menu[] _menuPrefabs;

    private readonly List<Menu> _openMenus = new List<Menu>();

    public static MenuManager I { get; private set; }

    private void Awake() => I = this;

    private void Start() => SplashMenu.Show();

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && _openMenus.Count > 0)
        {
            _openMenus[^1].OnBackPressed();
        }
    }

    /// <summary>
    /// Uses the first prefab whose type is T, and First throws when no prefab matches.
    /// </summary>
    public T CreateMenu<T>() where T : Menu => Instantiate(_menuPrefabs.OfType<T>().First(), transform);

    public void OpenMenu(Menu menu)
    {
        // Removing first moves a reopened menu to the top instead of listing it twice. Hiding runs
        // before the Add, so the new menu is not hidden by it.
        _openMenus.Remove(menu);
        if (menu.CoversMenusBelow)
        {
            SetTopMenusActive(false);
        }
        _openMenus.Add(menu);
        menu.gameObject.SetActive(true);
    }

    public void CloseMenu(Menu menu)
    {
        _openMenus.Remove(menu);
        Destroy(menu.gameObject);
        // Shows the menus again from the new top down to the first covering menu.
        SetTopMenusActive(true);
    }

    /// <summary>The top menu and those under it, down to the first that covers the menus below it.</summary>
    private void SetTopMenusActive(bool active)
    {
        for (int i = _openMenus.Count - 1; i >= 0; i--)
        {
            _openMenus[i].gameObject.SetActive(active);
            if (_openMenus[i].CoversMenusBelow)
            {
                break;
            }
        }
    }

    public void CloseTopMenu() => CloseMenu(_openMenus[^1]);
}
