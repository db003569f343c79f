/*
 * Validates, normalizes and compares registrar contacts for Dynadot. AreComplete and RolesOf get
 * the admin, technical and billing contacts from the role accessors, passing the registrant in,
 * then check or normalize each one. HasSeparateRoles compares the normalized roles with the
 * registrant through Same, which expects contacts that have already been through Normalize because
 * most fields compare exactly.
 */
using Hostpanel.Sdk.Plugins.Registrar;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Domain;

internal static class DynadotContacts
{
    private const int CountryCodeLength = 2;

    /// <summary>
    /// State and the second address line are not required. The country must be exactly two ASCII
    /// letters after trimming, and the phone must parse.
    /// </summary>
    public static bool IsComplete(RegistrarContact contact)
    {
        var country = contact.Country.Trim();
        return country.Length == CountryCodeLength
            && country.All(char.IsAsciiLetter)
            && DynadotPhone.TryParse(contact.Phone) is not null
            && !string.IsNullOrWhiteSpace(contact.FirstName)
            && !string.IsNullOrWhiteSpace(contact.LastName)
            && !string.IsNullOrWhiteSpace(contact.Email)
            && !string.IsNullOrWhiteSpace(contact.Address1)
            && !string.IsNullOrWhiteSpace(contact.City)
            && !string.IsNullOrWhiteSpace(contact.PostalCode);
    }

    public static bool AreComplete(RegistrarContact registrant, RegistrarRoleContacts roles) =>
        IsComplete(registrant) &&
        IsComplete(roles.AdminOr(registrant)) &&
        IsComplete(roles.TechnicalOr(registrant)) &&
        IsComplete(roles.BillingOr(registrant));

    public static DynadotRoleContacts RolesOf(RegistrarContact registrant, RegistrarRoleContacts roles) =>
        new(
            Normalize(registrant),
            Normalize(roles.AdminOr(registrant)),
            Normalize(roles.TechnicalOr(registrant)),
            Normalize(roles.BillingOr(registrant)));

    public static bool HasSeparateRoles(DynadotRoleContacts roles) =>
        !Same(roles.Registrant, roles.Admin) ||
        !Same(roles.Registrant, roles.Technical) ||
        !Same(roles.Registrant, roles.Billing);

    /// <summary>
    /// Trims every field, turns a blank organization or second address line into null, and
    /// uppercases the country, so the exact comparisons in Same ignore spacing and country case.
    /// </summary>
    public static RegistrarContact Normalize(RegistrarContact contact) => new(
        contact.FirstName.Trim(),
        contact.LastName.Trim(),
        NullWhenBlank(contact.Organization),
        contact.Email.Trim(),
        contact.Phone.Trim(),
        contact.Address1.Trim(),
        NullWhenBlank(contact.Address2),
        contact.City.Trim(),
        contact.State.Trim(),
        contact.PostalCode.Trim(),
        contact.Country.Trim().ToUpperInvariant());

    /// <summary>
    /// The outer trim drops the joining space when a part is empty, so an empty first name with
    /// last name Doe gives Doe.
    /// </summary>
    public static string FullName(RegistrarContact contact) =>
        (contact.FirstName.Trim() + " " + contact.LastName.Trim()).Trim();

    /// <summary>
    /// Email compares without regard to case, and phones compare by their parsed, formatted form,
    /// falling back to the raw text when parsing fails. Every other field must match exactly.
    /// </summary>
    public static bool Same(RegistrarContact first, RegistrarContact second) =>
        FullName(first) == FullName(second)
        && first.Organization == second.Organization
        && string.Equals(first.Email, second.Email, StringComparison.OrdinalIgnoreCase)
        && PhoneText(first) == PhoneText(second)
        && first.Address1 == second.Address1
        && first.Address2 == second.Address2
        && first.City == second.City
        && first.State == second.State
        && first.PostalCode == second.PostalCode
        && first.Country == second.Country;

    private static string PhoneText(RegistrarContact contact) =>
        DynadotPhone.TryParse(contact.Phone)?.Format() ?? contact.Phone;

    private static string? NullWhenBlank(string? text)
    {
        var value = text?.Trim();
        return string.IsNullOrEmpty(value) ? null : value;
    }
}
