// Stand-in for UnityEngine.Networking's UnityWebRequest (a real form POST through HttpClient on a
// task; the frame loop polls isDone, as in Unity).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text;
    }

    public class UnityWebRequest
    {
        private static readonly HttpClient client = new HttpClient();

        public DownloadHandler downloadHandler = new DownloadHandler();
        public bool isNetworkError;
        public string error;
        private string url;
        private Dictionary<string, string> formFields;
        private Task task;

        public bool isDone => task != null && task.IsCompleted;

        public static UnityWebRequest Post(string url, Dictionary<string, string> formFields)
        {
            return new UnityWebRequest { url = url, formFields = formFields };
        }

        public void SendWebRequest()
        {
            task = Task.Run(async () =>
            {
                try
                {
                    var response = await client.PostAsync(url, new FormUrlEncodedContent(formFields));
                    downloadHandler.text = await response.Content.ReadAsStringAsync();
                }
                catch (Exception e)
                {
                    // The request never got an answer: refused, reset or unreachable.
                    isNetworkError = true;
                    error = e.GetBaseException().Message;
                }
            });
        }
    }
}
