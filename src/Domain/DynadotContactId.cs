/*
 * Wraps an integer contact identifier in its own record type.
 */
namespace Renrelia.Hostpanel.Plugins.Dynadot.Domain;

internal sealed record DynadotContactId(int Id);
