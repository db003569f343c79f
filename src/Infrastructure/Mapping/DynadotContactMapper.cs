using System.Linq;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain;
using Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;
using Hostpanel.Sdk.Plugins.Registrar;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Mapping;

/// <summary>Converts the neutral <see cref="RegistrarContact"/> contract to and from the Dynadot wire shape.</summary>
internal static class DynadotContactMapper
{
    /// <summary>The Dynadot wire body for a contact; rejects a phone that is not in registry form.</summary>
    /// <param name="contact">The neutral contact.</param>
    /// <returns>The wire body.</returns>
    /// <exception cref="ArgumentException">Thrown when the phone is not a registry-form number.</exception>
    public static DynadotContactWire ToWire(RegistrarContact contact)
    {
        // A null parse means the phone is not in registry form, so the whole contact is refused
        // rather than sent with a partial phone.
        DynadotPhone phone = DynadotPhone.TryParse(contact.Phone)
            ?? throw new ArgumentException("The phone number must be in registry form.", nameof(contact));

        return new DynadotContactWire(
            contact.Organization,
            DynadotContacts.FullName(contact),
            contact.Email,
            phone.Number,
            phone.CountryCode,
            contact.Address1,
            contact.Address2,
            contact.City,
            NullWhenBlank(contact.State),
            contact.PostalCode,
            contact.Country);
    }

    /// <summary>The neutral contact for a reply, or <see langword="null"/> when an answer is malformed.</summary>
    /// <param name="wire">The wire contact.</param>
    /// <returns>The neutral contact, or <see langword="null"/> when the reply is malformed.</returns>
    public static RegistrarContact? FromWire(DynadotContactWire wire)
    {
        // Each required field is trimmed, and a missing or blank one marks the reply malformed.
        // Organization, Address2 and State may be absent.
        if (Present(wire.Name) is not { } fullName
            || Present(wire.Email) is not { } email
            || Present(wire.PhoneCc) is not { } code
            || Present(wire.PhoneNumber) is not { } number
            || Present(wire.Address1) is not { } address1
            || Present(wire.City) is not { } city
            || Present(wire.Zip) is not { } postalCode
            || Present(wire.Country) is not { } country)
        {
            return null;
        }

        // Only the first space splits the name, because the trimmed name has no leading space.
        // "Ana Maria Lee" gives "Ana" and "Maria Lee"; "Ana" alone gives an empty last name.
        int gap = fullName.IndexOf(' ');
        string firstName = gap < 0 ? fullName : fullName[..gap];
        string lastName = gap >= 0 ? fullName[(gap + 1)..].Trim() : string.Empty;

        return DynadotContacts.Normalize(new RegistrarContact(
            firstName,
            lastName,
            wire.Organization,
            email,
            "+" + Digits(code) + "." + Digits(number),
            address1,
            wire.Address2,
            city,
            wire.State ?? string.Empty,
            postalCode,
            country));
    }

    /// <summary>
    /// Null, empty and whitespace-only text all read as absent; anything else comes back trimmed.
    /// </summary>
    private static string? Present(string? text)
    {
        string? trimmed = text?.Trim();
        return string.IsNullOrEmpty(trimmed) ? null : trimmed;
    }

    private static string? NullWhenBlank(string? text) => Present(text);

    private static string Digits(string text) => new(text.Where(char.IsAsciiDigit).ToArray());
}
