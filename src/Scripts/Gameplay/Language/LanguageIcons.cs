/*
 * ScriptableObject holding normal, hover and pressed button sprites for each language. Find
 * returns the first entry for a language, or null, while Length and the indexer let callers walk
 * all entries in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "Game/LanguageIcons")]
public class LanguageIcons : ScriptableObject
{
    [SerializeField] List<LanguageIcon> _icons;

    public LanguageIcon Find(SystemLanguage queryLang)
    {
        // Several entries may share a language, but Find only ever returns the earliest one.
        return _icons.Where(i => i.Language == queryLang).FirstOrDefault();
    }

    public int Length => _icons.Count;

    public LanguageIcon this[int i] => _icons[i];

    [Serializable]
    public class LanguageIcon
    {
        [SerializeField] SystemLanguage _language;
        [SerializeField] Sprite         _btnHover;
        [SerializeField] Sprite         _btnPressed;
        [SerializeField] Sprite         _btnNormal;

        public Sprite BtnHover => _btnHover;
        public Sprite BtnPressed => _btnPressed;
        public Sprite BtnNormal => _btnNormal;

        public SystemLanguage Language => _language;
    }
}
