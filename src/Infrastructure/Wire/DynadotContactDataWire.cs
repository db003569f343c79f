namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

/// <summary>The envelope get/validate return: the saved set's <c>Contact</c> object. Everything
/// else Dynadot may send is ignored on decode.</summary>
internal sealed record DynadotContactDataWire(DynadotContactWire? Contact);
