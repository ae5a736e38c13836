/*
 * Creates the DLC manager singleton the first time any creator wakes and hands it this component's
 * URL, project name, init mode and debug flag. Once the singleton exists, later creators do
 * nothing, so the first creator's settings stay in force.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DLCSystem
{
    public class DLCManagerCreator : MonoBehaviour
    {
        [SerializeField] private string dlcUrl;
        [SerializeField] private string projectName;
        [SerializeField] private bool isDebug = true;

        [SerializeField]
        private InitMode initMode = InitMode.On_Start;

        private void Awake()
        {
            if (!Singleton<DLCManager>.IsAwake)
            {
                Singleton<DLCManager>.Activate();

                // Runs in the same Awake as activation, before the manager's Start reads initMode.
                Singleton<DLCManager>.Instance.CopyParams(dlcUrl, projectName, initMode, isDebug);
            }
        }
    }
}
