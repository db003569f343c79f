using System.Net;
using System.Text;
using Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Mapping;

/// <summary>What a non-success reply said, for <see cref="DynadotFailures"/> to classify.</summary>
/// <param name="Status">The HTTP status.</param>
/// <param name="Description">Dynadot's own sentence, when the body carried one.</param>
internal sealed record DynadotError(HttpStatusCode Status, string? Description)
{
    /// <summary>
    /// The record's generated ToString calls this. Printing only the numeric status keeps Dynadot's
    /// sentence out, e.g. "DynadotError { Status = 404 }".
    /// </summary>
    private bool PrintMembers(StringBuilder builder)
    {
        builder.Append("Status = ").Append((int)Status);
        return true;
    }
}

/// <summary>Reads the envelope Dynadot uses for a rejection.</summary>
internal static class DynadotErrorReader
{
    // A description over this length is noise, and the exception message reads it unbounded.
    private const int MaxDescriptionLength = 300;

    /// <summary>What a non-success reply said; the body may not be JSON at all.</summary>
    /// <param name="status">The HTTP status.</param>
    /// <param name="body">The reply body.</param>
    /// <returns>What the reply said.</returns>
    public static DynadotError Read(HttpStatusCode status, string body)
    {
        // The body may not be JSON or may lack the error member; any missing layer leaves the
        // description null.
        string? description = DynadotJson.TryRead<DynadotStatusWire>(body)?.Error?.Description;
        // An empty description, or one over 300 characters, is dropped. For example, 301
        // characters yields null.
        bool usable = description is { Length: >= 1 and <= MaxDescriptionLength };
        return new DynadotError(status, usable ? description : null);
    }
}
