namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

/// <summary>The contact creation request body: the <c>Contact</c> to save.</summary>
internal sealed record DynadotContactBodyWire(DynadotContactWire? Contact);
