namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

/// <summary>The cancel_transfer request body: the domain name the cancellation applies to.</summary>
internal sealed record DynadotCancelBodyWire(string? DomainName);
