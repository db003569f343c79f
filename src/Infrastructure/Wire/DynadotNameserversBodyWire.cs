/*
 * Carries a plain list of nameserver name strings, unlike the wrapped entries of
 * DynadotNameserverWire.
 */
namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

internal sealed record DynadotNameserversBodyWire(IReadOnlyList<string> NameserverList);
