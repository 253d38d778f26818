/*
 * Sends high-score requests to a web API as Unity coroutines. The public methods build a URL from
 * the base address and hand it to GetData or PostData. These attach the key header, wait for the
 * request, and pass the response body to the callback. On a connection or protocol error they pass
 * null instead.
 */
using System;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine.Networking;

public class NetworkService
{
	/// <summary>
	/// Every request sends the key in the x-api-key header. HIGH_SCORE_SERVER, where set, points
	/// it at another server.
	/// </summary>
	readonly Uri BaseUri = new Uri(Environment.GetEnvironmentVariable("HIGH_SCORE_SERVER") ?? "https://func.game-backend.example");

	public IEnumerator GetHighScores(string key, Action<string> callback)
	{
		// Setting Path replaces any path on the base address and keeps its scheme and host.
		var url = new UriBuilder(BaseUri)
		{
			Path = "/api/GetHighScores"
		};

		yield return GetData(url.ToString(), key, callback);
	}

	public IEnumerator PostHighScore(string key, HighScore highScore, Action<string> callback)
	{
		var url = new UriBuilder(BaseUri)
		{
			Path = "/api/PostHighScore"
		};

		// The body carries the score's Name, Amount and UTC When as JSON.
		string json = JsonConvert.SerializeObject(highScore);

		yield return PostData(url.ToString(), key, json, callback);
	}

	private IEnumerator GetData(string url, string key, Action<string> callback)
	{
		using UnityWebRequest request = UnityWebRequest.Get(url);

		request.SetRequestHeader("x-api-key", key);
		yield return request.SendWebRequest();

		// Any other result, including success, goes to the else branch and passes the body text.
		if (request.result == UnityWebRequest.Result.ConnectionError ||
			request.result == UnityWebRequest.Result.ProtocolError)
		{
			callback?.Invoke(null);
		}
		else
		{
			callback?.Invoke(request.downloadHandler.text);
		}
	}

	private IEnumerator PostData(string url, string key, string json, Action<string> callback)
	{
		using UnityWebRequest request = UnityWebRequest.Post(url, json, "application/json");

		request.SetRequestHeader("x-api-key", key);
		yield return request.SendWebRequest();

		if (request.result == UnityWebRequest.Result.ConnectionError ||
			request.result == UnityWebRequest.Result.ProtocolError)
		{
			callback?.Invoke(null);
		}
		else
		{
			callback?.Invoke(request.downloadHandler.text);
		}
	}
}
