/*
 * Loads translated strings from files in the streaming-assets Localization folder, named after
 * SystemLanguage values such as English.csv. Init lists the files that are present. It then loads
 * the language saved by LoadLocale in persistent data, or else the system language, and falls back
 * to English when no file matches. All state is static, so every instance shares it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Belmera.Common.Localization
{
    public class LocalizationManager : SceneSingleton<LocalizationManager>
    {
        private static Dictionary<string, string> _strings = new Dictionary<string, string>();

        public static SystemLanguage CurrentLanguage { get; private set; }
        public static List<SystemLanguage> PresentLocales { get; private set; } = new List<SystemLanguage>();
        public static bool HaveSingleLanguage => PresentLocales.Count == 1;
        public static bool IsInited { get; private set; }

        private static string LocalesPath => Path.Combine(Application.streamingAssetsPath, "Localization");

        /// <summary>
        /// A missing key returns the key itself, so untranslated text shows its key instead of
        /// failing.
        /// </summary>
        public string GetString(string key) => _strings.TryGetValue(key, out var text) ? text : key;

        public static IEnumerator CheckExistingLocales(SystemLanguage language)
        {
            // Adds the language only when its file exists and it is not listed yet; the coroutine
            // ends in its first step.
            if (File.Exists(LocalePath(language)) && !PresentLocales.Contains(language))
            {
                PresentLocales.Add(language);
            }
            yield break;
        }

        /// <summary>The player's chosen language, kept for the next start.</summary>
        private static string ChosenLanguagePath => Path.Combine(Application.persistentDataPath, "language");

        public static IEnumerator LoadLocale(SystemLanguage language)
        {
            Load(language);
            Directory.CreateDirectory(Application.persistentDataPath);
            // Stores the enum name, which Init parses back on the next start.
            File.WriteAllText(ChosenLanguagePath, language.ToString());
            yield break;
        }

        protected override void Init()
        {
            // Enum.Parse throws on a .csv whose name is not a SystemLanguage member, and GetFiles
            // throws when the folder is missing.
            PresentLocales = Directory.GetFiles(LocalesPath, "*.csv")
                .Select(file => (SystemLanguage)Enum.Parse(typeof(SystemLanguage), Path.GetFileNameWithoutExtension(file)))
                .ToList();
            // A saved text that does not parse throws. A saved language with no file falls back to
            // English below.
            var language = File.Exists(ChosenLanguagePath) ? Enum.Parse<SystemLanguage>(File.ReadAllText(ChosenLanguagePath)) : Application.systemLanguage;
            Load(PresentLocales.Contains(language) ? language : SystemLanguage.English);
        }

        private static string LocalePath(SystemLanguage language) => Path.Combine(LocalesPath, language + ".csv");

        private static void Load(SystemLanguage language)
        {
            // Each line splits at its first ';': "greeting;Hi; there" gives the key greeting and
            // the text "Hi; there". Lines without ';' are skipped. A repeated key makes
            // ToDictionary throw, which leaves the old strings in place.
            _strings = File.ReadAllLines(LocalePath(language))
                .Select(line => line.Split(';', 2))
                .Where(pair => pair.Length == 2)
                .ToDictionary(pair => pair[0], pair => pair[1]);
            CurrentLanguage = language;
            IsInited = true;
        }
    }
}
