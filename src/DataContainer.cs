using UnityEngine;

/// <summary>
/// Holds the player's data for the whole session. The first one created is kept across scene
/// loads and loads the save; a copy made when the menu loads again destroys itself.
/// </summary>
public class DataContainer : MonoBehaviour
{
    public static DataContainer instance;

    public PlayerData playerData;

    public SaveDataContainer SaveData;

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        SaveData = GetComponent<SaveDataContainer>();
        DontDestroyOnLoad(gameObject);
        SaveData.Init();
    }
}
