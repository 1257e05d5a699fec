/*
 * Static Show and Hide wrap Open and Close. The instance Open registers the menu with MenuManager
 * and then activates its GameObject.
 */
using UnityEngine;

public abstract class SimpleMenu<T> : Menu<T> where T : SimpleMenu<T>
{
    public static void Show()
    {
        Open();
    }

    public static void Hide()
    {
        Close();
    }
}

public abstract class SimpleMenu : Menu
{
    public virtual void Open()
    {
        MenuManager.I.OpenMenu(this);
        gameObject.SetActive(true);
    }

    public virtual void Close()
    {
        MenuManager.I.CloseMenu(this);
    }
}
