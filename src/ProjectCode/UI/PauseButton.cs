/*
 * Shows the PauseMenu when called and holds no state of its own.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour
{
    public void OpenPauseMenu()
    {
        PauseMenu.Show();
    }
}
