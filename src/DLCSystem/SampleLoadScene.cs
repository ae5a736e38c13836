/*
 * Button hook that asks the DLC manager to load the first scene of the configured bundle, ignoring
 * whether the request started.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace DLCSystem
{
    public class SampleLoadScene : MonoBehaviour
    {
        [SerializeField] private string bundleName;

        public void StartLoadScene()
        {
            Singleton<DLCManager>.Instance.LoadSceneFromDLC(bundleName);
        }
    }
}
