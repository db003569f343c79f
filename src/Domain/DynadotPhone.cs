/*
 * Parses, formats and masks phone numbers in the form "+CC.NUMBER".
 */
using System;
using System.Linq;
using System.Text;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Domain;

internal sealed record DynadotPhone
{
    private const char CountryCodeMarker = '+';
    private const char Separator = '.';
    private const int MaxCountryCodeDigits = 3;
    private const int MinNumberDigits = 4;
    private const int MaxNumberDigits = 15;
    private const int PartCount = 2;

    private DynadotPhone(string countryCode, string number)
    {
        CountryCode = countryCode;
        Number = number;
    }

    public string CountryCode { get; }

    public string Number { get; }

    public static DynadotPhone? TryParse(string? text)
    {
        var trimmed = text?.Trim();
        // Trimming runs first, so surrounding spaces are allowed. The text must then start with
        // '+' and be non-empty, which makes the [1..] slice below safe.
        if (string.IsNullOrEmpty(trimmed) || trimmed[0] != CountryCodeMarker)
        {
            return null;
        }

        var parts = trimmed[1..].Split(Separator);
        // "+1.5551234567" gives CountryCode "1" and Number "5551234567". "+1.555.1234" splits into
        // three parts and returns null. "+44 2012345678" has no dot and returns null.
        return parts.Length == PartCount && IsDigits(parts[0], 1, MaxCountryCodeDigits) && IsDigits(parts[1], MinNumberDigits, MaxNumberDigits)
            ? new DynadotPhone(parts[0], parts[1])
            : null;
    }

    public string Format() => CountryCodeMarker + CountryCode + Separator + Number;

    private static bool IsDigits(string text, int minimum, int maximum) =>
        text.Length >= minimum && text.Length <= maximum && text.All(char.IsAsciiDigit);

    /// <summary>
    /// The record's ToString calls this method, so the number prints as *** while the country code
    /// stays visible.
    /// </summary>
    private bool PrintMembers(StringBuilder builder)
    {
        builder.Append("CountryCode = ").Append(CountryCode);
        builder.Append(", Number = ").Append("***");
        return true;
    }
}
