using System.Text.Json;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

/// <summary>One element of search's availability results: the domain name, its availability, and its premium
/// marker; this record carries only them, never a catch-all.</summary>
internal sealed record DynadotAvailabilityWire(string DomainName, JsonElement? Available, string? Premium);
