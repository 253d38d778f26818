/*
 * Gets an API key through Unity Services and Cloud Code, then uses it with NetworkService to
 * download and post global high scores. Unity's own Start signs in anonymously and fills key
 * asynchronously. Meanwhile IGameManager.Start runs a coroutine that waits for key to stop being
 * null before the first download. A caught failure leaves key empty rather than null, so that wait
 * still ends. Status reports Started before any scores arrive, and Network must be assigned before
 * the key does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Unity.Services.Authentication;
using Unity.Services.CloudCode;
using Unity.Services.CloudCode.GeneratedBindings;
using Unity.Services.Core;
using UnityEngine;

public class DataManager : MonoBehaviour, IGameManager
{
    /// <summary>
    /// Null until sign-in settles, empty after a caught failure; AwaitKey polls for it to leave
    /// null.
    /// </summary>
    private string key;
    
    List<HighScore> globalHighScores = new List<HighScore>();

    public async void Start()
    {
        try
        {
            await UnityServices.InitializeAsync();
            await AuthenticationService.Instance.SignInAnonymouslyAsync();
        }
        catch (Exception ex)
        {
            // Offline or refused: logged, and an empty key still ends AwaitKey's wait.
            Debug.LogException(ex);
            key = "";
            return;
        }
        // The ?? turns a null result into empty, so AwaitKey still stops waiting.
        key = await GetApiKey() ?? "";
    }

    public NetworkService Network { get; set; }
    
    public ManagerStatus Status { get; private set; }
 
    void IGameManager.Start() 
    {
        Debug.Log("Data Manager starting...");
        Status = ManagerStatus.Initializing;
        StartCoroutine(AwaitKey(RefreshHighScores));
        Status = ManagerStatus.Started;
    }
    
    public List<HighScore> GlobalHighScores => globalHighScores;
    
    public void PostHighScore(HighScore highScore)
    {
        // Posting is skipped entirely when the player manager says savings are insufficient.
        if (Managers.Player.HasSufficientSavingsForHighScore())
        {
            StartCoroutine(Network.PostHighScore(key, highScore, OnPostHighScore));
        }
    }

    /// <summary>
    /// Checks key once per frame, and runs action on the first frame key is non-null, including
    /// when it is empty.
    /// </summary>
    private IEnumerator AwaitKey(Action action)
    {
        while (key == null)
        {
            yield return null;
        }
     
        Debug.Log("Retrieved key from Unity Cloud");
        action();
    }

    private void RefreshHighScores()
    {
        StartCoroutine(Network.GetHighScores(key, OnDownloadHighScores));
    }

    private void OnPostHighScore(string response)
    {
        // Only this exact response string triggers a fresh download of the list.
        if (response is {} && response == "1134")
        {
            RefreshHighScores();
        }
    }

    void OnDownloadHighScores(string jsonListOfHighScores)
    {           
        // The field is replaced wholesale, so a caller holding the list from an earlier
        // GlobalHighScores read keeps the old list.
        globalHighScores = 
            jsonListOfHighScores is null ? 
                new List<HighScore>() :
                JsonConvert.DeserializeObject<List<HighScore>>(jsonListOfHighScores);
        
        Debug.Log("High scores retrieved");
    }

    private async Task<string> GetApiKey()
    {
        try
        {
            return await new Proxy(CloudCodeService.Instance).GetGanjaFarmerApiKey();
        }
        catch (CloudCodeException ex)
        {
            // Only CloudCodeException is caught here; other exceptions propagate to the async
            // Start.
            Debug.LogException(ex);
            return "";
        }
    }
}
