// Stands in for the Unity engine: WWW makes a real HTTP GET. While the answer is out, each look at
// isDone waits up to one frame's length, so the game's timeouts keep to real time.
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task _request;
        string _text = string.Empty;
        string _error;

        public WWW(string url)
        {
            _request = Fetch(url);
        }

        async Task Fetch(string url)
        {
            try
            {
                using (HttpResponseMessage response = await _http.GetAsync(url).ConfigureAwait(false))
                {
                    _text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                        _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                _error = e.Message;
            }
        }

        public bool isDone
        {
            get
            {
                if (!_request.IsCompleted)
                    _request.Wait(TimeSpan.FromSeconds(Math.Max(Time.deltaTime, 0.02f)));
                return _request.IsCompleted;
            }
        }

        public string text
        {
            get { return isDone ? _text : string.Empty; }
        }

        public string error
        {
            get { return isDone ? _error : null; }
        }

        /// <summary>Lets the request go; the stand-in holds nothing to free.</summary>
        public void Dispose()
        {
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }
}
