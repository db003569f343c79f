/*
 * Shared numeric bounds for names, terms, credentials and HTTP responses.
 */
using System;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Domain;

internal static class DynadotLimits
{
    public const int MinLength = 1;
    public const int MinYears = 1;
    public const int MaxYears = 10;
    public const int TransferYears = 1;
    public const int MaxNameservers = 13;
    public const int MaxNameLength = 253;
    public const int MaxLabelLength = 63;
    public const int MaxCredentialLength = 128;
    /// <summary>
    /// 4 * 1024 * 1024 = 4,194,304 bytes.
    /// </summary>
    public const int MaxResponseBytes = 4 * 1024 * 1024;

    public static readonly TimeSpan ResponseDeadline = TimeSpan.FromSeconds(30d);
    /// <summary>
    /// 65,535 is the largest unsigned 16-bit value.
    /// </summary>
    public const int MaxPriority = 65_535;
}
