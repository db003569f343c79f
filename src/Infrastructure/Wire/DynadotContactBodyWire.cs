namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

/// <summary>The envelope a set request returns: the saved <c>Contact</c> echoed back. Everything else
/// Dynadot may send is ignored on decode.</summary>
internal sealed record DynadotContactBodyWire(DynadotContactWire? Contact);
