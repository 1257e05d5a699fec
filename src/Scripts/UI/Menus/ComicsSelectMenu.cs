/*
 * After each open, wires every player button to play its comic by index, and enables players whose
 * comic is not flagged ShowFirstTime.
 */
using UnityEngine;

public class ComicsSelectMenu : SimpleMenu<ComicsSelectMenu>
{
    [SerializeField] private ComicsManager _comicsManager;
    [SerializeField] private ComicPlayer[] _players;

    protected override void PostOpenInit()
    {
        for (int i = 0; i < _players.Length; i++)
        {
            // Copies i so that each listener keeps its own index.
            int index = i;
            _players[i].Button.onClick.AddListener(() => _comicsManager.PlaySpecificComic(index));
            if (!_comicsManager.Comics[i].ShowFirstTime)
            {
                _players[i].Enable();
            }
        }
    }
}
