/*
 * Groups optional lists of main and sub record wires with a nullable flag.
 */
using System.Collections.Generic;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

internal sealed record DynadotRecordsBodyWire(IReadOnlyList<DynadotMainRecordWire>? DnsMainList, IReadOnlyList<DynadotSubRecordWire>? DnsSubList, bool? AddDnsToCurrentSetting);
