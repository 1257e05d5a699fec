/*
 * A serializable pair of a localization key and the cloud side where that line appears.
 */
using System;
using UnityEngine;

[Serializable]
public class DialogueLine
{
    [SerializeField] private string _lineKey;
    [SerializeField] private TextPositionDialogue _textPosition;

    public string LineKey => _lineKey;
    public TextPositionDialogue TextPosition => _textPosition;
}
