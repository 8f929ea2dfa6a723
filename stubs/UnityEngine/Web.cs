// Stand-in for Unity's WWW (a POST over HttpClient, waited for by a coroutine) and JsonUtility
// (System.Text.Json over public fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IEnumerator, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task task;

        public string text { get; private set; } = "";
        /// <summary>Null on a 2xx answer, else the status or the failure.</summary>
        public string error { get; private set; }
        public bool isDone => task.IsCompleted;

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData) };
            foreach (var h in headers)
                if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value))
                    request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            task = Send(request);
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                var response = await client.SendAsync(request);
                text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode) error = $"{(int)response.StatusCode} {response.ReasonPhrase}";
            }
            catch (Exception e) { error = e.Message; }
        }

        public bool MoveNext() => !isDone;
        public object Current => null;
        public void Reset() { }
        public void Dispose() { }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Public properties are read and written as well, unlike Unity's JsonUtility, which
        /// handles only serializable fields.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}
