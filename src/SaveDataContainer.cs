/*
 * Saves and restores the player's gold, car data and map data in a binary file under
 * persistentDataPath, working directly on DataContainer.instance.playerData. Init loads the file,
 * falling back to default values when the file is missing or cannot be deserialized. The data is
 * saved again when the application quits.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class SaveDataContainer : MonoBehaviour
{
    /// <summary>
    /// Begins with a slash because it is appended directly to persistentDataPath.
    /// </summary>
    private const string SavePath = "/OffroadRally.dat";

    [ContextMenu("Clear")]
    public void ClearData()
    {
        PlayerPrefs.DeleteAll();

        File.Delete(Application.persistentDataPath + SavePath);
    }

    public void Init()
    {
        Debug.Log("INIT");

        Load();
    }

    /// <summary>
    /// Does nothing when there is no DataContainer. File.Create overwrites any earlier save.
    /// </summary>
    public void Save()
    {
        Debug.Log("!!!!!!!!!!!!!!!!!");
        if (DataContainer.instance == null)
        {
            return;
        }

        using (var file = File.Create(Application.persistentDataPath + SavePath))
        {
            BinaryFormatter bf = new BinaryFormatter();
            Debug.Log("<b>File saved at: </b>" + Application.persistentDataPath + SavePath);

            SaveData data = new SaveData
            {
                Gold = DataContainer.instance.playerData.Gold,
                cars = DataContainer.instance.playerData.carsData.cars,
                maps = DataContainer.instance.playerData.mapsData.maps
            };
            bf.Serialize(file, data);
        }
    }
    /// <summary>
    /// Only a SerializationException triggers the fallback to defaults; other exceptions from
    /// opening or reading propagate. The loaded arrays replace the container's arrays as a whole.
    /// </summary>
    private void Load()
    {
        Debug.Log("LOAD 1");
        if (File.Exists(Application.persistentDataPath + SavePath))
        {
            Debug.Log("<b>Load File:</b> " + Application.persistentDataPath + SavePath);
            using (var file = File.Open(Application.persistentDataPath + SavePath, FileMode.Open))
            {
                Debug.Log("LOAD 2");
                SaveData data;
                BinaryFormatter bf = new BinaryFormatter();
                try
                {
                    Debug.Log("LOAD 3");
                    data = (SaveData)bf.Deserialize(file);
                }
                catch (System.Runtime.Serialization.SerializationException ex)
                {
                    Debug.Log("LOAD 4");
                    Debug.Log(ex.Message);
                    LoadDefault();
                    return;
                }
                DataContainer.instance.playerData.Gold = data.Gold;
                DataContainer.instance.playerData.carsData.cars = data.cars;
                DataContainer.instance.playerData.mapsData.maps = data.maps;

            }
        }
        else
        {
            LoadDefault();
        }
    }

    [ContextMenu("LoadDefault")]
    void LoadDefault()
    {
        Debug.Log("LOAD DEFAULT");
        DataContainer.instance.playerData.Gold = (Debug.isDebugBuild) ? 99999 : 0;

        foreach (CarCategory carC in DataContainer.instance.playerData.carsData.cars)
        {
            for (int i = 0; i < carC.cars.Length; i++)
            {
                if (i != 0)
                {
                    carC.cars[i].Unlock = false;
                }
                else {
                    carC.cars[i].Unlock = true;
                }
                foreach (CarProperty c in carC.cars[i].carProperties)
                {
                    c.UpgradeProgress = 0;

                }
            }
        }

        for (int i = 0; i < DataContainer.instance.playerData.mapsData.maps.Length; i++)
        {

            if (i == 0 || Debug.isDebugBuild)
            {
                DataContainer.instance.playerData.mapsData.maps[i].Unlock = true;
            }
            else
            {
                DataContainer.instance.playerData.mapsData.maps[i].Unlock = false;
            }
            foreach (MapProgress mapProgress in DataContainer.instance.playerData.mapsData.maps[i].mapProgress)
            {
                mapProgress.RivalModeProgress = 0;
                mapProgress.TimeModeProgress = 0;
            }

            for (int j = 0; j < DataContainer.instance.playerData.mapsData.maps[i].bestTimeStorage.Length; j++)
            {
                DataContainer.instance.playerData.mapsData.maps[i].bestTimeStorage[j] = 9999f;
            }

        }
    }

    private void OnApplicationQuit()
    {
        Save();
    }
}
/// <summary>
/// Serialized by BinaryFormatter, so the car and map types it holds must be serializable as well.
/// </summary>
[System.Serializable]
public class SaveData
{
    public float Gold;
    public CarCategory[] cars;
    public Map[] maps;
}
