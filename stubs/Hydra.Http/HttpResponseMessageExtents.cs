/*
 * Stand-in for the Hydra.Http library, which no package registry serves: reads a response's
 * content as text, or as JSON with System.Text.Json's web defaults (default when it is no JSON).
 */
using System.Net.Http.Json;
using System.Text.Json;

namespace Hydra.Http.Extents;

public static class HttpResponseMessageExtents
{
    public static Task<string> ReadContentAsString(this HttpResponseMessage response) => response.Content.ReadAsStringAsync();

    public static async Task<T?> ReadJsonContent<T>(this HttpResponseMessage response)
    {
        try
        {
            return await response.Content.ReadFromJsonAsync<T>();
        }
        catch (JsonException)
        {
            return default;
        }
    }
}
