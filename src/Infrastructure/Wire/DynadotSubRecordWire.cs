/*
 * Record with a required host and record type and two optional values.
 */
namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

internal sealed record DynadotSubRecordWire(string SubHost, string RecordType, string? RecordValue1, string? RecordValue2);
