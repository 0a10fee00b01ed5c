// Stands in for Unity's UnityEngine.WWW and UnityEngine.WWWForm: real HTTP through HttpClient. new
// WWW(url, form) POSTs the form's fields url-encoded; a coroutine that yields it resumes once the
// answer is in (.text the body, .error null on success, else the status or failure). In stepped
// runs (EngineLoop.Frame) each frame first waits for the requests in flight, so an answer always
// arrives on the next frame and game time does not run on meanwhile; in real-time runs it arrives
// whenever it comes.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : YieldInstruction, IDisposable
    {
        private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private static readonly List<WWW> _inFlight = new List<WWW>();

        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private readonly Task _task;
        private volatile bool _isDone;
        private string _text = string.Empty;
        private string _error;

        public WWW(string url, WWWForm form)
        {
            string body = form == null ? string.Empty : form.Encode();
            lock (_inFlight)
            {
                _inFlight.Add(this);
            }
            _task = Task.Run(() => Post(url, body));
        }

        private WWW(string error)
        {
            _error = error;
            _isDone = true;
            _task = Task.CompletedTask;
        }

        private async Task Post(string url, string body)
        {
            try
            {
                StringContent content = new StringContent(body, Encoding.UTF8, "application/x-www-form-urlencoded");
                using (HttpResponseMessage response = await _client.PostAsync(url, content, _cancel.Token).ConfigureAwait(false))
                {
                    _text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                _error = e is TaskCanceledException || e is OperationCanceledException ? "Request timeout" : e.Message;
            }
            finally
            {
                _isDone = true;
                lock (_inFlight)
                {
                    _inFlight.Remove(this);
                }
            }
        }

        public bool isDone
        {
            get { return _isDone; }
        }

        /// <summary>The answer's body ("" until it is in).</summary>
        public string text
        {
            get { return _isDone ? _text ?? string.Empty : string.Empty; }
        }

        /// <summary>Null or empty on success; else what went wrong.</summary>
        public string error
        {
            get { return _isDone ? _error : null; }
        }

        public void Dispose()
        {
            if (!_isDone)
            {
                _cancel.Cancel();
            }
        }

        /// <summary>Escapes a string for a URL (spaces as '+').</summary>
        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        /// <summary>Nothing is cached or downloaded headless: answers at once with no error.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW((string)null);
        }

        /// <summary>Waits (up to the timeout) for the requests in flight; stepped runs call it each frame.</summary>
        internal static void WaitForInFlight()
        {
            Task[] tasks;
            lock (_inFlight)
            {
                if (_inFlight.Count == 0)
                {
                    return;
                }
                tasks = new Task[_inFlight.Count];
                for (int i = 0; i < tasks.Length; i++)
                {
                    tasks[i] = _inFlight[i]._task;
                }
            }
            try
            {
                Task.WaitAll(tasks, TimeSpan.FromSeconds(35));
            }
            catch (AggregateException)
            {
            }
        }

        internal static void Reset()
        {
            WWW[] all;
            lock (_inFlight)
            {
                all = _inFlight.ToArray();
                _inFlight.Clear();
            }
            foreach (WWW w in all)
            {
                w._cancel.Cancel();
            }
        }
    }

    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        internal string Encode()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> f in _fields)
            {
                if (sb.Length > 0)
                {
                    sb.Append('&');
                }
                sb.Append(WebUtility.UrlEncode(f.Key)).Append('=').Append(WebUtility.UrlEncode(f.Value));
            }
            return sb.ToString();
        }
    }
}
