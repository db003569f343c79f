/*
 * Parses a normalized domain name. The TLD is everything after the first dot, so shop.co.uk gives
 * co.uk.
 */
namespace Renrelia.Hostpanel.Plugins.Dynadot.Domain;

internal sealed record DynadotDomainName(string Name, string Tld)
{
    public static DynadotDomainName? TryParse(string? text)
    {
        var value = DynadotHostName.Normalize(text);
        return value is null
            ? null
            : new(value, value[(value.IndexOf('.') + 1)..]);
    }
}
