/*
 * Runs the gameplay screen. It loads the level's restaurant scene additively beside the menus,
 * shows the Loader while it loads, and unloads the scene on restart or close. Restart and Close
 * read the scene name and Loader stored by Show, so Show must come first. Losing app focus brings
 * up the pause menu.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class GameplayMenu : SimpleMenu<GameplayMenu>
{
    private Camera _camera;
    private EventSystem _eventSystem;
    private string _sceneName;
    private Loader _loader;

    public static void Show(BaseLevelConfig config)
    {
        Menu<GameplayMenu>.Open();
        Menu<GameplayMenu>.I._sceneName = config.RestaurantSceneName;
        Menu<GameplayMenu>.I._loader = FindObjectOfType<Loader>(true);

        SceneManager.LoadSceneAsync(Menu<GameplayMenu>.I._sceneName, LoadSceneMode.Additive);
        Menu<GameplayMenu>.I._loader.Load();

        // When a pause menu is already up, it is closed and reopened one second later, measured in
        // real time so the wait still ends while the game is paused.
        if (Menu<PauseMenu>.I)
        {
            Menu<GameplayMenu>.I.StartCoroutine(Menu<GameplayMenu>.I.PauseAfterSecond());
        }
    }

    private IEnumerator PauseAfterSecond()
    {
        yield return new WaitForSecondsRealtime(1);
        Menu<PauseMenu>.Close();
        PauseMenu.Show();
    }

    public static void Restart()
    {
        Menu<GameplayMenu>.I._loader.Load();
        SceneManager.UnloadSceneAsync(Menu<GameplayMenu>.I._sceneName);
        SceneManager.LoadSceneAsync(Menu<GameplayMenu>.I._sceneName, LoadSceneMode.Additive);
    }


    public static void Close()
    {
        Menu<GameplayMenu>.I._loader.Load();
        SceneManager.UnloadSceneAsync(Menu<GameplayMenu>.I._sceneName);
        MenuManager.I.CloseMenu(Menu<GameplayMenu>.I);
    }

    public override void OnBackPressed()
    {
        PauseMenu.Show();
    }

    /// <summary>
    /// Gaining focus changes nothing. Losing it shows the pause menu unless settings, pause or
    /// level end is already open.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (Menu<SettingsMenu>.I)
        {
            return;
        }

        if (!focus && Menu<PauseMenu>.I)
        {
            return;
        }


        if (!focus && Menu<LevelEndMenu>.I == null)
        {
            if (Menu<PauseMenu>.I)
            {
                Menu<PauseMenu>.Close();
            }

            PauseMenu.Show();
        }
    }
}
