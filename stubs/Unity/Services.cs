// Stand-in for UnityWebRequest and Unity Gaming Services (not Unity). Web requests are real HTTP
// requests, each waited for; the services answer here: sign-in always succeeds, and Cloud Code runs
// the game's one module function, which hands out the high-score key from the HIGH_SCORE_API_KEY
// variable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        /// <summary>
        /// In this stub a request gives up after 10 seconds and reports ConnectionError, while
        /// Unity's UnityWebRequest has no timeout unless its timeout property is set.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly HttpRequestMessage message;

        UnityWebRequest(HttpMethod method, string uri) { message = new HttpRequestMessage(method, uri); }

        public Result result { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(HttpMethod.Get, uri);

        public static UnityWebRequest Post(string uri, string postData, string contentType) =>
            new UnityWebRequest(HttpMethod.Post, uri) { message = { Content = new StringContent(postData, Encoding.UTF8, contentType) } };

        /// <summary>
        /// In this stub a content header such as Content-Type is silently not added, because
        /// HttpClient keeps those on the content, while Unity's SetRequestHeader sets it.
        /// </summary>
        public void SetRequestHeader(string name, string value) => message.Headers.TryAddWithoutValidation(name, value);

        /// <summary>
        /// Waits for the answer (or the connection's failure, or the client's timeout), so the
        /// operation is done by the next frame however fast the frames run.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                using var answer = client.Send(message);
                downloadHandler.text = new StreamReader(answer.Content.ReadAsStream()).ReadToEnd();
                result = answer.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
            }
            catch (Exception)
            {
                result = Result.ConnectionError;
            }
            return new UnityWebRequestAsyncOperation { isDone = true };
        }

        public void Dispose() => message.Dispose();
    }
}

namespace Unity.Services.Core
{
    public static class UnityServices
    {
        public static Task InitializeAsync() => Task.CompletedTask;
    }
}

namespace Unity.Services.Authentication
{
    public class AuthenticationService
    {
        public static AuthenticationService Instance { get; } = new AuthenticationService();
        public Task SignInAnonymouslyAsync() => Task.CompletedTask;
    }
}

namespace Unity.Services.CloudCode
{
    public class CloudCodeException : Exception
    {
        public CloudCodeException(string message) : base(message) { }
    }

    public interface ICloudCodeService
    {
        Task<TResult> CallModuleEndpointAsync<TResult>(string module, string function, Dictionary<string, object> args = null);
    }

    public class CloudCodeService : ICloudCodeService
    {
        public static ICloudCodeService Instance { get; } = new CloudCodeService();

        public Task<TResult> CallModuleEndpointAsync<TResult>(string module, string function, Dictionary<string, object> args = null)
        {
            var key = Environment.GetEnvironmentVariable("HIGH_SCORE_API_KEY");
            if (module != "GanjaFarmerCCRM" || function != "GetGanjaFarmerApiKey")
                return Task.FromException<TResult>(new CloudCodeException($"No function {function} in module {module}"));
            if (string.IsNullOrEmpty(key))
                return Task.FromException<TResult>(new CloudCodeException($"{module}/{function} has no key to give"));
            return Task.FromResult((TResult)Convert.ChangeType(key, typeof(TResult)));
        }
    }
}
