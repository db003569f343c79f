namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

/// <summary>
/// One contact as Dynadot spells it: a single name, and the phone split into number and country code.
/// </summary>
internal sealed record DynadotContactWire(
    string? Organization,
    string? Name,
    string? Email,
    string? PhoneNumber,
    string? PhoneCc,
    string? Address1,
    string? Address2,
    string? City,
    string? State,
    string? Zip,
    string? Country);
