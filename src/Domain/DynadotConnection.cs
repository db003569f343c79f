/*
 * Builds Dynadot connection settings from a registrar connection. TryCreate trims and checks both
 * credentials, picks the sandbox or live host from test mode, then resolves the base address. It
 * returns null if any step fails, and the record's printed form masks both credentials.
 */
using System;
using System.Text;
using Hostpanel.Sdk.Plugins.Registrar;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Domain;

internal sealed record DynadotConnection(string Key, string Secret, Uri BaseUri)
{
    public static DynadotConnection? TryCreate(RegistrarConnection connection)
    {
        var key = connection.AccountName?.Trim();
        var secret = connection.ApiKey?.Trim();
        if (key is null || secret is null || !IsCredential(key) || !IsCredential(secret))
        {
            return null;
        }

        var environment = connection.TestMode ? DynadotEnvironment.Sandbox : DynadotEnvironment.Live;
        var baseUri = ResolveBase(connection.ApiUrl, environment);
        return baseUri is null ? null : new(key, secret, baseUri);
    }

    /// <summary>
    /// Accepts only ASCII letters, digits, hyphens and underscores, within the length bounds from
    /// DynadotLimits.
    /// </summary>
    private static bool IsCredential(string text)
    {
        return text.Length is >= DynadotLimits.MinLength and <= DynadotLimits.MaxCredentialLength &&
               text.All(character => char.IsAsciiLetterOrDigit(character) || character is '-' or '_');
    }

    private static Uri? ResolveBase(string? apiUrl, DynadotEnvironment environment)
    {
        var host = DynadotEndpoints.HostOf(environment);
        var origin = new Uri(Uri.UriSchemeHttps + Uri.SchemeDelimiter + host + "/");
        if (string.IsNullOrWhiteSpace(apiUrl))
        {
            return origin;
        }

        return Uri.TryCreate(apiUrl.Trim(), UriKind.Absolute, out var candidate) &&
               candidate.Scheme == Uri.UriSchemeHttps &&
               candidate.IsDefaultPort &&
               candidate.UserInfo.Length == 0 &&
               candidate.AbsolutePath == "/" &&
               candidate.Query.Length == 0 &&
               candidate.Fragment.Length == 0 &&
               string.Equals(candidate.Host, host, StringComparison.OrdinalIgnoreCase)
            ? origin
            : null;
    }

    /// <summary>
    /// Replaces the record's generated member printing so that ToString never shows the key or
    /// secret.
    /// </summary>
    private bool PrintMembers(StringBuilder builder)
    {
        builder.Append("Key = ").Append("***");
        builder.Append(", Secret = ").Append("***");
        builder.Append(", BaseUri = ").Append(BaseUri);
        return true;
    }
}
