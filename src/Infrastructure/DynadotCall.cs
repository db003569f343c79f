using System.Net.Http;
using System.Text;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure;

/// <summary>One prepared Dynadot operation: its name, method, query path, and subject.</summary>
/// <param name="PathAndQuery">The API segment and its required key, relative to the resolved call endpoint.</param>
/// <param name="Signed">Whether the request must carry the per-call <c>X-Signature</c>.</param>
/// <param name="JsonBody">
/// The JSON request body, sent as the request content when present and covered by the signature; null when the
/// call carries no body.
/// </param>
internal sealed record DynadotCall(
    string Operation,
    HttpMethod Method,
    string PathAndQuery,
    string? Subject,
    bool Signed,
    string? JsonBody = null)
{
    /// <summary>
    /// The record's text form lists only Operation, Method and Signed, so the path with its key,
    /// the Subject and the JSON body never appear in logs or ToString output.
    /// </summary>
    private bool PrintMembers(StringBuilder builder)
    {
        builder.Append("Operation = ").Append(Operation);
        builder.Append(", Method = ").Append(Method);
        builder.Append(", Signed = ").Append(Signed);
        return true;
    }
}
