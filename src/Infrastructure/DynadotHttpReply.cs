using System.Net;
using System.Text;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure;

/// <summary>One Dynadot response: the status, the bounded body, and the request id the call carried.</summary>
internal sealed record DynadotHttpReply(HttpStatusCode Status, string Body, string RequestId)
{
    /// <summary>True for the whole Dynadot success range (HTTP 200–299); the reply still carries its own code.</summary>
    public bool IsSuccess => DynadotStatusRanges.IsSuccess(Status);

    /// <summary>
    /// Prints the body's length, never its text; a get_auth_code reply carries the code in its
    /// body.
    /// </summary>
    private bool PrintMembers(StringBuilder builder)
    {
        builder.Append("Status = ").Append((int)Status);
        builder.Append(", Body = ").Append(Body.Length).Append(" characters");
        builder.Append(", RequestId = ").Append(RequestId);
        return true;
    }
}
