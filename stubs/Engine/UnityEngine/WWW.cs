// Stand-in for Unity's UnityEngine.WWW and WWWForm: real HTTP GET / form POST with System.Net.Http.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Starts the request at once; isDone turns true when the answer (or the failure) is in. A coroutine yielding a WWW
    /// resumes after that. Each frame first waits for the requests in flight, so a request takes a frame.
    /// </summary>
    public class WWW
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private static readonly List<Task> inFlight = new List<Task>();
        private readonly Task task;
        private byte[] bytes = new byte[0];
        private string errorText;

        public WWW(string url)
        {
            task = Send(new HttpRequestMessage(HttpMethod.Get, url));
            lock (inFlight)
                inFlight.Add(task);
        }

        public WWW(string url, WWWForm form)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
            request.Content = new FormUrlEncodedContent(form.fields);
            task = Send(request);
            lock (inFlight)
                inFlight.Add(task);
        }

        private async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                        errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                bytes = new byte[0];
                errorText = e.Message;
            }
        }

        public bool isDone { get { return task.IsCompleted; } }

        /// <summary>Null when the request went through.</summary>
        public string error { get { return isDone ? errorText : null; } }

        public string text { get { return isDone ? System.Text.Encoding.UTF8.GetString(bytes) : ""; } }

        public int bytesDownloaded { get { return isDone ? bytes.Length : 0; } }

        /// <summary>A blank texture (no images here) once the download went through.</summary>
        public Texture2D texture { get { return isDone && errorText == null ? new Texture2D(2, 2) : null; } }

        internal static void WaitForRequests()
        {
            Task[] tasks;
            lock (inFlight)
            {
                tasks = inFlight.ToArray();
                inFlight.Clear();
            }
            Task.WaitAll(tasks);
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }
    }
}
