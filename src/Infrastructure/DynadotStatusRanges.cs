using System.Net;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure;

/// <summary>
/// The Dynadot transport's status predicates, named where they are used: which HTTP codes count as success, and
/// which the plugin treats as a remote fault rather than including in its reply. Named constants rather than
/// inline numbers keep the boundary checks readable without suppressing the magic-number analyzer.
/// </summary>
internal static class DynadotStatusRanges
{
    private const int FirstSuccess = 200;
    private const int FirstRedirect = 300;
    /// <summary>
    /// Everything from 500 up, including nonstandard codes above 599.
    /// </summary>
    private const int FirstServerError = 500;

    /// <summary>True for the whole Dynadot success range; Dynadot reports some outcomes inside a success code.</summary>
    public static bool IsSuccess(HttpStatusCode status) => (int)status is >= FirstSuccess and < FirstRedirect;

    /// <summary>True for a server fault, which the plugin raises as a fault rather than returning to the caller.</summary>
    public static bool IsServerError(HttpStatusCode status) => (int)status >= FirstServerError;
}
