/*
 * Wraps one non-nullable list of transfer item wires in a single property.
 */
using System.Collections.Generic;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

internal sealed record DynadotTransferDataWire(IReadOnlyList<DynadotTransferItemWire> DomainTransferStatusList);
