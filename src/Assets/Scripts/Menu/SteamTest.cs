/*
 * Keeps a single Steam client object alive across scenes. Start records it as the static instance,
 * initialises Steam if needed, and logs the achievement count and game language. The other methods
 * upload the local save file to Steam Cloud and read or write leaderboards by name.
 */
using System.Collections;
using System.Linq;
using System.IO;
using UnityEngine;
using Steamworks;
using Steamworks.Data;

public class SteamTest : MonoBehaviour
{
    private const uint SteamAppId = 0;

    private bool trigger;
    private static SteamTest instance;

    public static SteamTest Instance()
    {
        return instance;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Instance() returns null until this Start has run.
        instance = this;
        DontDestroyOnLoad(gameObject);
        if (!SteamClient.IsValid)
            SteamClient.Init(SteamAppId);//НЕ ТРОГАТЬ, ID ИГРЫ В СТИМЕ

        // If Steam could not start, the coroutine below is never launched.
        if (SteamClient.IsValid == false)
        {
            Debug.LogError("Error starting Steam!");
            return;
        }

        Debug.Log("Ach " + SteamUserStats.Achievements.Count());

        Debug.Log(SteamApps.GameLanguage);

        StartCoroutine(InternalInit());
    }

    private IEnumerator InternalInit()
    {
        yield return new WaitForSeconds(5f);
    }

    public void SaveToCloud()
    {
        if (SteamRemoteStorage.IsCloudEnabled)
        {
            // Uploads the whole local prefs save file under the name saveData.txt.
            if (!SteamRemoteStorage.FileWrite("saveData.txt", File.ReadAllBytes(FileBasedPrefs.GetSaveFilePath())))
                Debug.Log("saving failed");
        }
        else
            Debug.Log("sleam cloud disabled");
    }

    private void SendStats()
    {
        SteamUserStats.StoreStats();
    }

    public async void WriteLeaderboardVal(int score, string name)
    {
        Debug.Log("started async");
        // Because the method is async void, exceptions from these awaits are not passed back to
        // the caller.
        Leaderboard? board = await SteamUserStats.FindLeaderboardAsync(name);
        Debug.Log("leaderboard loaded");
        await board.Value.SubmitScoreAsync(score);
        Debug.Log("score sent");
    }

    private IEnumerator getLeaderboard(string name)
    {
        var t = SteamUserStats.FindLeaderboardAsync(name);

        // Retries the lookup every 30 seconds while the last attempt has faulted.
        while (t.IsFaulted)
        {
            t = SteamUserStats.FindLeaderboardAsync(name);
            yield return new WaitForSeconds(30f);
        }

        if (t.IsCompleted)
        {
            if (t.Result == null)
                Debug.Log("Сервер вернул пустую доску лидеров");
            else
                Debug.Log(t.Result.Value.Display);
        }
    }

    private IEnumerator SendSave()
    {
        // The save is read once, so later changes to the file are not uploaded by this loop.
        byte[] data = File.ReadAllBytes(FileBasedPrefs.GetSaveFilePath());

        // Writes the same bytes every 30 seconds as long as each write succeeds, and stops at the
        // first failure.
        while (SteamRemoteStorage.FileWrite("SaveData", data))
        {
            yield return new WaitForSeconds(30f);
        }
    }

    private void OnDestroy()
    {
        Debug.Log("Client closed");
    }
}
