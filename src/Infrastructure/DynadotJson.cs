using System.Text.Json;
using System.Text.Json.Serialization;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure;

/// <summary>
/// Dynadot's JSON dialect, confined to this one place: snake_case names and omitted-not-null optionals.
/// Deserialization leaves unknown members ignored — Dynadot adding a field must not break response decoding.
/// </summary>
internal static class DynadotJson
{
    /// <summary>
    /// One shared instance, so the serializer's per-options metadata cache is built once. Snake
    /// case maps DomainName to "domain_name". WhenWritingNull affects only Write.
    /// </summary>
    private static readonly JsonSerializerOptions Options = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
    };

    public static string Write<T>(T value) => JsonSerializer.Serialize(value, Options);

    /// <summary>Returns the decoded body, or null when it is not the JSON shape expected — the caller decides what
    /// an undecodable success means rather than this layer inventing a semantics.</summary>
    public static T? TryRead<T>(string body) where T : class
    {
        try
        {
            return JsonSerializer.Deserialize<T>(body, Options);
        }
        catch (JsonException)
        {
            // Only JsonException is swallowed. An empty body throws it and yields null, and a
            // literal "null" body also deserializes to null.
            return null;
        }
    }
}
