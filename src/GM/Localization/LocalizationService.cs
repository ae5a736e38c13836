/*
 * Loads the texts lazily: the first GetTextByKey call fills a dictionary from the Resources asset
 * named Localization, and every later call reads only that dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GM.Localization
{
    /// <summary>
    /// Texts by key from the Localization data file; an unknown key returns the key itself.
    /// </summary>
    public class LocalizationService : MonoSingleton<LocalizationService>
    {
        private Dictionary<string, string> _texts;

        public string GetTextByKey(string key)
        {
            if (_texts == null)
            {
                Load();
            }

            string text;
            if (_texts.TryGetValue(key, out text))
            {
                return text;
            }

            return key;
        }

        private void Load()
        {
            _texts = new Dictionary<string, string>();
            LocalizationData data = Resources.Load<LocalizationData>("Localization");
            foreach (LocalizedText localizedText in data.texts)
            {
                // Indexer assignment, not Add: a key listed twice keeps its last text instead of
                // throwing.
                _texts[localizedText.key] = localizedText.text;
            }
        }
    }
}
