/*
 * Defines the DLC list asset that DLCManager.Init loads from Resources under "dlcConfig" to build
 * its table of bundles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DLCSystem
{
    [Serializable]
    public class DLCData
    {
        /// <summary>
        /// Used as the dictionary key and as the file name under the dlc folder, so it must be
        /// unique.
        /// </summary>
        public string name;
    }

    public class DLCConfig : ScriptableObject
    {
        public List<DLCData> dlcList;
    }
}
