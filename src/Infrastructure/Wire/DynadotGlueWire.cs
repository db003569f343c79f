/*
 * Groups a glue type string with nameserver, main-record and sub-record lists, plus a TTL kept as
 * an optional raw JsonElement whose JSON kind is not fixed.
 */
using System.Text.Json;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

internal sealed record DynadotGlueWire(
    string GlueType,
    IReadOnlyList<DynadotNameserverWire> NameserverList,
    IReadOnlyList<DynadotMainRecordWire> DnsMainList,
    IReadOnlyList<DynadotSubRecordWire> DnsSubList,
    JsonElement? Ttl);
