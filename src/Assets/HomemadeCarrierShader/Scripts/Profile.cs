using UnityEngine;

public class GlobalData
{
    public bool LoadedFromDisk;
    public Vector2Int ScreenResolution;
    public bool FullscreenMode = true;
    public bool OutlinePixels = true;
    public int LanguageIndex;
    public float MusicVolumeValue = 0.5f;
    public float SoundVolumeValue = 0.5f;
}

public class Profile : IGameCoreElement
{
    private const string GlobalDataKey = "global_data";

    public GlobalData GlobalData { get; private set; }

    public Profile()
    {
        if (FileBasedPrefs.HasKey(GlobalDataKey))
        {
            GlobalData = JsonUtility.FromJson<GlobalData>(FileBasedPrefs.GetString(GlobalDataKey));
            GlobalData.LoadedFromDisk = true;
        }
        else
        {
            GlobalData = new GlobalData();
        }
    }

    public void SaveGlobalData()
    {
        FileBasedPrefs.SetString(GlobalDataKey, JsonUtility.ToJson(GlobalData));
    }
}
