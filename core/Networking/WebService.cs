using System.Net.Http;
using System.Threading.Tasks;

namespace JallaTra.Core.Networking
{
    public static class WebService
    {
        public static string baseUrl = "http://localhost:5080/";

        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// The body of a GET on the data server, or null when the request fails.
        /// </summary>
        public static async Task<string> Get(string path)
        {
            try
            {
                HttpResponseMessage response = await client.GetAsync(baseUrl + path);
                return response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync() : null;
            }
            catch (HttpRequestException)
            {
                return null;
            }
        }
    }
}
