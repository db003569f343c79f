/*
 * Nests one order record under a Domain property as the body.
 */
namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

internal sealed record DynadotOrderBodyWire(DynadotOrderWire Domain);
