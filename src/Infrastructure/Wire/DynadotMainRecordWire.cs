/*
 * One record entry: a type, a required first value and an optional second value.
 */
namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

internal sealed record DynadotMainRecordWire(string RecordType, string RecordValue1, string? RecordValue2);
