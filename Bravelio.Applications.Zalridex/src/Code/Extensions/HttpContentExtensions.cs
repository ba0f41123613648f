/*
 * Reads an HTTP content body as a string and deserializes it with Json.NET into the requested
 * type.
 */
using Newtonsoft.Json;
using System.Net.Http;
using System.Threading.Tasks;

namespace Bravelio.Applications.Zalridex.Code.Extensions
{
    public static class HttpContentExtensions
    {

        public async static Task<T> ReadAsJsonAsync<T>(this HttpContent content)
        {
            return JsonConvert.DeserializeObject<T>(await content.ReadAsStringAsync());
        }
    }
}
