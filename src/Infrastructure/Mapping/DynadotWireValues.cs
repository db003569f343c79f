using System.Globalization;
using System.Linq;
using System.Text.Json;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Mapping;

/// <summary>Reads the scalar forms Dynadot sends, which arrive as strings throughout.</summary>
internal static class DynadotWireValues
{
    /// <summary>Whether a member carries a timestamp, or is absent.</summary>
    /// <param name="element">The member.</param>
    /// <param name="value">The timestamp.</param>
    /// <returns>Whether the member is well formed.</returns>
    public static bool TryTimestamp(JsonElement? element, out DateTimeOffset? value)
    {
        value = null;
        // An absent member or JSON null is well formed and leaves the value null.
        if (element is not { ValueKind: not JsonValueKind.Null } member)
        {
            return true;
        }

        // Milliseconds, UTC; a value outside the range FromUnixTimeMilliseconds accepts is malformed.
        if (!TryWholeNumber(member, out long milliseconds)
            || milliseconds < DateTimeOffset.MinValue.ToUnixTimeMilliseconds()
            || milliseconds > DateTimeOffset.MaxValue.ToUnixTimeMilliseconds())
        {
            return false;
        }

        value = DateTimeOffset.FromUnixTimeMilliseconds(milliseconds);
        return true;
    }

    /// <summary>The decimal digits of an order identifier, or <see langword="null"/> when it carries none.</summary>
    /// <param name="element">The member.</param>
    /// <returns>The digits, or <see langword="null"/> when there are none.</returns>
    public static string? OrderId(JsonElement? element)
    {
        // Zero, absent or malformed identifiers give null. The string "0042" gives "42".
        return element is { } member && TryWholeNumber(member, out long id) && id > 0
            ? id.ToString(CultureInfo.InvariantCulture)
            : null;
    }

    /// <summary>Whether a zone TTL is present and whole.</summary>
    /// <param name="element">The member.</param>
    /// <param name="seconds">The TTL.</param>
    /// <returns>Whether the member is well formed.</returns>
    public static bool TryTtl(JsonElement? element, out int seconds)
    {
        seconds = 0;
        if (element is not { ValueKind: not JsonValueKind.Null } member)
        {
            return true;
        }

        // Only 0 through int.MaxValue is accepted, so the cast cannot overflow. "3600" gives 3600.
        if (!TryWholeNumber(member, out long value) || value is < 0 or > int.MaxValue)
        {
            return false;
        }

        seconds = (int)value;
        return true;
    }

    /// <summary>Whether a Yes/No member carries a flag, or is absent.</summary>
    /// <param name="element">The member.</param>
    /// <param name="value">The flag.</param>
    /// <returns>Whether the member is well formed.</returns>
    public static bool TryFlag(JsonElement? element, out bool? value)
    {
        value = null;
        if (element is not { ValueKind: not JsonValueKind.Null } member)
        {
            return true;
        }

        // Only the words DynadotWords.Flag knows are well formed; a JSON true or "yes" is not.
        value = member.ValueKind == JsonValueKind.String ? DynadotWords.Flag(member.GetString()) : null;
        return value is not null;
    }

    private static bool TryWholeNumber(JsonElement member, out long number)
    {
        number = 0;
        return member.ValueKind switch
        {
            JsonValueKind.String => IsDigits(member.GetString()) && long.TryParse(member.GetString(), NumberStyles.None, CultureInfo.InvariantCulture, out number),
            JsonValueKind.Number => member.TryGetInt64(out number),
            _ => false,
        };
    }

    private static bool IsDigits(string? text) => !string.IsNullOrEmpty(text) && text.All(char.IsAsciiDigit);
}
