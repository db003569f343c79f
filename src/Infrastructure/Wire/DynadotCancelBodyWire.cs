namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

/// <summary>The envelope cancel_pending_transfer returns: the domain name the cancellation applied to.
/// Everything else Dynadot may send is ignored on decode.</summary>
internal sealed record DynadotCancelBodyWire(string? DomainName);
