using UnityEngine;

namespace DLCSystem
{
    /// <summary>
    /// Base for a component created once by Activate and reached through the static Instance.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        /// <summary>
        /// The instance made by Activate; a scene search is the fallback when none was made.
        /// </summary>
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }

                return _instance;
            }
        }

        public static bool IsAwake => _instance != null;

        /// <summary>
        /// Creates the GameObject holding T. The instance is stored here, since T may declare its
        /// own Awake.
        /// </summary>
        public static void Activate()
        {
            _instance = new GameObject(typeof(T).Name).AddComponent<T>();
        }
    }
}
