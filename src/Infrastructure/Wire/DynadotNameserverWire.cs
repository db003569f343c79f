/*
 * Wraps a single server name string as one list entry.
 */
namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

internal sealed record DynadotNameserverWire(string ServerName);
