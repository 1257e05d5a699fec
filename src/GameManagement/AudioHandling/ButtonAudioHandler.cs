/*
 * Plays UI sounds through the scene's SoundManager. The click clip plays on pointer click or
 * through PlayClick, with a 0.75 argument. The hover clip plays on pointer enter, with 0.75 and
 * 0.05.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonAudioHandler : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler
{
    [SerializeField] private AudioClip _audioDataClick;
    [SerializeField] private AudioClip _audioDataHover;

    /// <summary>
    /// Plays the same sound as the click handler, for callers other than pointer events.
    /// </summary>
    public void PlayClick() => SceneSingleton<SoundManager>.I.PlaySound(_audioDataClick, .75f);

    public void OnPointerClick(PointerEventData eventData) =>
        SceneSingleton<SoundManager>.I.PlaySound(_audioDataClick, .75f);

    public void OnPointerEnter(PointerEventData eventData)
    {
        // The hover clip is optional, and an unassigned one is skipped. The click clip is played
        // without any check.
        if (_audioDataHover)
            SceneSingleton<SoundManager>.I.PlaySound(_audioDataHover, .75f, .05f);
    }
}
