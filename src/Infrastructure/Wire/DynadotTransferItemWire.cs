/*
 * OrderId stays a raw nullable JsonElement, so its JSON kind is open.
 */
using System.Text.Json;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

internal sealed record DynadotTransferItemWire(JsonElement? OrderId, string? TransferStatus);
