/*
 * Plays a comic. Init shows the first frame and line. Each click moves on one line and shows the
 * next frame when the current line has IsNextImage set. A click on the last line closes the menu
 * and tells ComicsManager the comic has ended. Init must run before the first click.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ComicsMenu : SimpleMenu<ComicsMenu>, IPointerClickHandler
{
    [SerializeField] private ComicsManager _comicsManager;
    [SerializeField] private Image _frame;
    [SerializeField] private TextMeshProUGUI _speaker;
    [SerializeField] private TextMeshProUGUI _text;

    private ComicsSO _comic;
    private int _frameIndex;
    private int _lineIndex;

    public void Init(ComicsSO comic)
    {
        _comic = comic;
        _frameIndex = 0;
        _lineIndex = 0;
        _frame.sprite = comic.Frames[0];
        ShowLine();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_lineIndex == _comic.Text.Count - 1)
        {
            Close();
            _comicsManager.EndComic();
            return;
        }

        if (_comic.Text[_lineIndex].IsNextImage)
        {
            _frame.sprite = _comic.Frames[++_frameIndex];
        }
        _lineIndex++;
        ShowLine();
    }

    private void ShowLine()
    {
        _speaker.text = _comic.Text[_lineIndex].Speaker;
        _text.text = _comic.Text[_lineIndex].GetDialogLocal;
    }
}
