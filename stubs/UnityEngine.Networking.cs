// Stand-in for Unity's UnityWebRequest: hands the request on to HttpClient.
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text;
    }

    public class UnityWebRequest
    {
        static HttpClient client = new HttpClient();
        string url;
        string postData;

        public DownloadHandler downloadHandler = new DownloadHandler();
        public string error;

        public static UnityWebRequest Post(string uri, string postData)
        {
            var request = new UnityWebRequest();
            request.url = uri;
            request.postData = postData;
            return request;
        }

        public AsyncOperation SendWebRequest()
        {
            var operation = new AsyncOperation();
            operation.task = send();
            return operation;
        }

        async Task send()
        {
            try
            {
                // The body is sent as UTF-8 JSON here, while Unity's Post with a string body sends
                // it form-encoded.
                var response = await client.PostAsync(url, new StringContent(postData, Encoding.UTF8, "application/json"));
                downloadHandler.text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode) error = "HTTP/1.1 " + (int)response.StatusCode;
            }
            catch (HttpRequestException e)
            {
                error = e.Message;
            }
        }
    }
}
