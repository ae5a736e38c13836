using System;
using UnityEngine;

namespace GM.Localization
{
    /// <summary>
    /// Asset with the game's texts, one entry a key.
    /// </summary>
    public class LocalizationData : ScriptableObject
    {
        public LocalizedText[] texts;
    }

    [Serializable]
    public class LocalizedText
    {
        public string key;
        public string text;
    }
}
