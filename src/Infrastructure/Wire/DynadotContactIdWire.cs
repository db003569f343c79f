namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

/// <summary>
/// What a contact creation answers: the id the new contact is filed under, possibly absent.
/// </summary>
internal sealed record DynadotContactIdWire(int? ContactId);
