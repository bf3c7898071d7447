/*
 * Stand-in for the Hydra.Http library, which no package registry serves: it builds only the plain
 * GET request that EnsureConnexion sends.
 */
namespace Hydra.Http;

public class RequestBuilder
{
    private string _url = "";

    public static RequestBuilder Create() => new();

    public RequestBuilder SetUrl(string url)
    {
        _url = url;
        return this;
    }

    public Task<HttpRequestMessage> Build() => Task.FromResult(new HttpRequestMessage(HttpMethod.Get, _url));
}
