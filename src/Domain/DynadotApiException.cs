using Renrelia.Hostpanel.Plugins.Dynadot.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Domain;

/// <summary>An operation that could not get an answer, carrying what is known of the exchange.</summary>
internal sealed class DynadotApiException : Exception
{
    /// <summary>The request identifier when no request was produced, since none is ever empty.</summary>
    public const string NoRequest = "none";

    /// <summary>Initializes a new instance of the <see cref="DynadotApiException"/> class.</summary>
    /// <param name="operation">The client operation.</param>
    /// <param name="kind">Why no answer arrived.</param>
    /// <param name="status">The HTTP status, when one arrived.</param>
    /// <param name="requestId">The Dynadot request identifier, or <see cref="NoRequest"/>.</param>
    public DynadotApiException(string operation, DynadotUnavailableKind kind, int? status, string requestId)
        : base(Describe(operation, kind, status, requestId))
    {
        // Kind is kept apart from the message so callers can branch on it without parsing text.
        Kind = kind;
    }

    /// <summary>Gets why no answer arrived.</summary>
    public DynadotUnavailableKind Kind { get; }

    private static string Describe(string operation, DynadotUnavailableKind kind, int? status, string requestId)
    {
        // A status gives "HTTP 503", for example; with no status the text reads "no answer".
        string exchange = status is { } code ? $"HTTP {code}" : "no answer";

        // The message states that the result is not known, since the request may still have taken
        // effect at Dynadot.
        return $"Dynadot gave no usable answer to {operation} ({kind}, {exchange}) "
            + $"and the result is not known (request {requestId}).";
    }
}
