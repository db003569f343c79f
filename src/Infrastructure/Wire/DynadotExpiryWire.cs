/*
 * Holds an expiration date as an optional raw JsonElement, so its JSON kind stays unparsed.
 */
using System.Text.Json;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

internal sealed record DynadotExpiryWire(JsonElement? ExpirationDate);
