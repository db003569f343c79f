/*
 * Immutable record holding a single privacy level string, with no validation.
 */
namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

internal sealed record DynadotPrivacyBodyWire(string PrivacyLevel);
