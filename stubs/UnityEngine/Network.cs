// Stand-in for Unity's WWW, WWWForm and JsonUtility: real HTTP through .NET's HttpClient, JSON through
// System.Text.Json with public fields included.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly Task task;
        byte[] body;
        string failure;
        Texture2D tex;

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form) { task = Task.Run(() => Fetch(url, form)); }

        async Task Fetch(string url, WWWForm form)
        {
            try
            {
                using HttpResponseMessage response = form == null
                    ? await client.GetAsync(url)
                    : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                body = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) failure = $"{(int)response.StatusCode} {response.ReasonPhrase}";
            }
            catch (Exception e) { failure = e.Message; body = new byte[0]; }
        }

        internal void Wait() => task.Wait();
        public string error { get { Wait(); return failure; } }
        public byte[] bytes { get { Wait(); return body; } }
        public string text => System.Text.Encoding.UTF8.GetString(bytes);

        /// <summary>Width and height come from the PNG header; other data gives Unity's 8x8 error picture.</summary>
        public Texture2D texture
        {
            get
            {
                if (tex != null) return tex;
                byte[] b = bytes;
                // Only PNG headers are read, and no pixels are decoded; a JPEG, which Unity
                // decodes at its real size, also gets the 8x8 picture here.
                bool png = b.Length >= 24 && b[0] == 0x89 && b[1] == (byte)'P' && b[2] == (byte)'N' && b[3] == (byte)'G';
                return tex = png ? new Texture2D(BigEndian(b, 16), BigEndian(b, 20)) : new Texture2D(8, 8);
            }
        }

        static int BigEndian(byte[] b, int at) => b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// Public properties are filled as well as fields, and malformed JSON throws JsonException,
        /// where Unity's JsonUtility throws ArgumentException.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}
