/*
 * Builds a RegistrarConnection by calling the reader with three setting keys.
 */
using System;
using Hostpanel.Sdk.Plugins.Registrar;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Domain;

internal static class DynadotSettings
{
    public const string ApiKeyKey = "api_username";
    public const string ApiSecretKey = "api_key";
    public const string TestModeKey = "test_mode";
    public const string TrueText = "true";

    /// <summary>
    /// Test mode is on only when the stored text equals "true", ignoring case. ApiPassword and
    /// ApiUrl are always null.
    /// </summary>
    public static RegistrarConnection ToConnection(Func<string, string> read) => new(
        read(ApiKeyKey),
        read(ApiSecretKey),
        ApiPassword: null,
        ApiUrl: null,
        string.Equals(read(TestModeKey), TrueText, StringComparison.OrdinalIgnoreCase));
}
