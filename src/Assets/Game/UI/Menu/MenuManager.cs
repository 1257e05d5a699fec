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

    public T CreateMenu<T>() where T : Menu => Instantiate(_menuPrefabs.OfType<T>().First(), transform);

    public void OpenMenu(Menu menu) => _openMenus.Add(menu);

    public void CloseMenu(Menu menu)
    {
        _openMenus.Remove(menu);
        Destroy(menu.gameObject);
    }

    public void CloseTopMenu() => CloseMenu(_openMenus[^1]);
}
