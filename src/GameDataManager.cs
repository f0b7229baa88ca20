/*
 * Saves and loads the single GameSystemData object as indented JSON in one file under the
 * persistent data path. LoadData keeps the default object when no file exists yet, and SaveData
 * creates the folder first and then overwrites the whole file.
 */
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Keeps GameSystemData as a JSON file under Application.persistentDataPath.
/// </summary>
public class GameDataManager
{
    public GameSystemData m_GameSystemData = new GameSystemData();

    string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "GameSystemData.json"); }
    }

    public void LoadData()
    {
        if (File.Exists(FilePath))
        {
            m_GameSystemData = JsonConvert.DeserializeObject<GameSystemData>(File.ReadAllText(FilePath));
            Debug.Log("GameDataManager: loaded " + FilePath);
        }
    }

    public void SaveData()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, JsonConvert.SerializeObject(m_GameSystemData, Formatting.Indented));
    }
}
