namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

/// <summary>
/// The DATA of the domain view, holding the one domain's info.
/// </summary>
internal sealed record DynadotDomainDataWire(DynadotDomainInfoWire? DomainInfo);
