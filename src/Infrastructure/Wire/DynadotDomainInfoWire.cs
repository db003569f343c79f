using System.Text.Json;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

/// <summary>
/// Every field may be absent; expiry and lock stay raw JSON, so the reader decides what a malformed
/// value means.
/// </summary>
internal sealed record DynadotDomainInfoWire(
    string? DomainName,
    string? Status,
    JsonElement? ExpirationDate,
    JsonElement? Locked,
    string? RenewOption,
    string? Privacy,
    DynadotGlueWire? GlueInfo,
    int? RegistrantContactId);
