using Renrelia.Hostpanel.Plugins.Dynadot.Domain;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain.Enums;
using Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Mapping;

// Applies the Dynadot response envelope: a CODE that echoes the HTTP status is the mutation
// confirmation, and the DATA object carries the reads. Any other shape is a fault.
internal static class DynadotAnswers
{
    /// <summary>
    /// A body that fails to read, lacks CODE, or echoes another status is Unexpected. For example,
    /// HTTP 200 with CODE 400 throws.
    /// </summary>
    public static void Confirm(DynadotCall call, DynadotHttpReply reply)
    {
        var status = DynadotJson.TryRead<DynadotStatusWire>(reply.Body);
        if (status?.Code != (int)reply.Status)
        {
            throw Unexpected(call, reply);
        }
    }

    /// <summary>
    /// DATA must be present and CODE must equal the HTTP status. Failing either makes the reply
    /// Unexpected.
    /// </summary>
    public static T Data<T>(DynadotCall call, DynadotHttpReply reply)
        where T : class
    {
        var envelope = DynadotJson.TryRead<DynadotEnvelopeWire<T>>(reply.Body);
        if (envelope?.Data is { } data && envelope.Code == (int)reply.Status)
        {
            return data;
        }

        throw Unexpected(call, reply);
    }

    public static DynadotApiException Unexpected(DynadotCall call, DynadotHttpReply reply) =>
        Fault(call, reply, DynadotUnavailableKind.Unexpected);

    public static DynadotApiException Busy(DynadotCall call, DynadotHttpReply reply) =>
        Fault(call, reply, DynadotUnavailableKind.Busy);

    private static DynadotApiException Fault(DynadotCall call, DynadotHttpReply reply, DynadotUnavailableKind kind) =>
        new(call.Operation, kind, (int)reply.Status, reply.RequestId);
}
