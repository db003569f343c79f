/*
 * Carries a single boolean lock flag as a request body record.
 */
namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

internal sealed record DynadotLockBodyWire(bool Lock);
