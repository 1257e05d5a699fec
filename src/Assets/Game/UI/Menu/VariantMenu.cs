/*
 * Opens a copy of a given prefab under MenuManager and stores it as the static instance I. The
 * copy is either registered with MenuManager directly or opened through the animated coroutine.
 */
using UnityEngine;

public abstract class VariantMenu<T> : Menu<T> where T : VariantMenu<T>
{
    public static void Open(VariantMenu<T> variant)
    {
        I = (T) Instantiate(variant, MenuManager.I.transform);
        MenuManager.I.OpenMenu(I);
    }
    
    public static void OpenAnimated(VariantMenu<T> variant)
    {
        I = (T) Instantiate(variant, MenuManager.I.transform);
        I.StartCoroutine(OpenAnimated());
    }

    public override void OnBackPressed()
    {
        Close();
    }
}
