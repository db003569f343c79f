using System.Security.Cryptography;
using System.Text;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure;

/// <summary>
/// Dynadot's per-call signature: Base64 of HMACSHA256 over
/// <c>apiKey + "\n" + pathAndQuery + "\n" + requestId + "\n" + contentBody</c>, where <c>pathAndQuery</c> is the
/// path <i>and query string</i> relative to the endpoint, and <c>contentBody</c> is the request body's text, or an
/// empty string when the call carries none. The HMAC key is the API secret, UTF-8.
/// </summary>
internal static class DynadotSignature
{
    private const string Separator = "\n"; // Dynadot's LF, not "\r\n": the published algorithm names one separator everywhere.

    /// <summary>Base64 of the HMAC with no padding stripped.</summary>
    public static string Sign(DynadotConnection connection, string pathAndQuery, string requestId, string body)
    {
        // Key, path, request id, body, in this order. An empty body still leaves the trailing
        // separator, e.g. "k\np\ni\n".
        string signed = $"{connection.Key}{Separator}{pathAndQuery}{Separator}{requestId}{Separator}{body}";
        // The secret is the HMAC key, while the API key is only part of the message.
        byte[] mac = HMACSHA256.HashData(Encoding.UTF8.GetBytes(connection.Secret), Encoding.UTF8.GetBytes(signed));
        // A 32-byte MAC encodes to 44 characters, ending in one "=".
        return Convert.ToBase64String(mac);
    }
}
