/*
 * Stand-in for the Hydra.Http library, which no package registry serves: reads a response's
 * content as text, or as JSON with System.Text.Json's web defaults.
 */
using System.Net.Http.Json;

namespace Hydra.Http.Extents;

public static class HttpResponseMessageExtents
{
    public static Task<string> ReadContentAsString(this HttpResponseMessage response) => response.Content.ReadAsStringAsync();

    public static Task<T?> ReadJsonContent<T>(this HttpResponseMessage response) => response.Content.ReadFromJsonAsync<T>();
}
