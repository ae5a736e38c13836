/*
 * Holds one bundle's name, its on-disk path and, once loaded, its AssetBundle; the downloader and
 * the manager share the same instance.
 */
using System.IO;
using UnityEngine;

namespace DLCSystem
{
    public class DLCContent
    {
        private string name;
        private string path;

        public AssetBundle AssetBundle;

        public DLCContent(string name, string path)
        {
            this.name = name;
            this.path = path;
        }

        public string Path => path;
        public string Name => name;

        /// <summary>
        /// Checks the file system on every read, so a file that exists counts as downloaded whether
        /// or not it is complete.
        /// </summary>
        public bool IsDownloaded => File.Exists(path);

        /// <summary>
        /// Becomes true as soon as a loader stores a non-null bundle here.
        /// </summary>
        public bool IsLoaded => AssetBundle != null;
    }
}
