/*
 * Each menu type T keeps one instance in the static I, built from MenuManager's prefab on the
 * first Open and reused until Close destroys it and clears I. Open puts the instance on the
 * manager's stack and then calls PostOpenInit, so that hook runs again on every reopen. The
 * animated forms wrap Open and Close with a fixed real-time wait.
 */
using System.Collections;
using UnityEngine;

public abstract class Menu : MonoBehaviour
{
    [SerializeField] private bool _coversMenusBelow;

    public bool CoversMenusBelow => _coversMenusBelow;

    public abstract void OnBackPressed();
}

public abstract class Menu<T> : Menu where T : Menu<T>
{
    private const float AnimationDuration = 0.25f;

    public static T I { get; protected set; }

    protected virtual void Awake() => I = (T)this;

    protected virtual void OnDestroy()
    {
        // A menu of the same type may have been opened before this one is destroyed.
        if (I == this)
        {
            I = null;
        }
    }

    protected virtual void PostOpenInit() { }

    public static void Open()
    {
        if (!I)
        {
            I = MenuManager.I.CreateMenu<T>();
        }
        MenuManager.I.OpenMenu(I);
        I.PostOpenInit();
    }

    public static void Close()
    {
        MenuManager.I.CloseMenu(I);
        I = null;
    }

    /// <summary>
    /// Opens at once and then waits 0.25 s of unscaled time, while CloseAnimated waits first and
    /// closes afterwards.
    /// </summary>
    public static IEnumerator OpenAnimated()
    {
        Open();
        yield return new WaitForSecondsRealtime(AnimationDuration);
    }

    public static IEnumerator CloseAnimated()
    {
        yield return new WaitForSecondsRealtime(AnimationDuration);
        Close();
    }

    public override void OnBackPressed() => Close();
}
