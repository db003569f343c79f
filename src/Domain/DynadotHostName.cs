/*
 * Checks and canonicalizes DNS names. Normalize cleans up one full domain name and checks each
 * label with IsLabel. NormalizeServers runs Normalize over a nameserver list and rejects the whole
 * list if any entry fails. SameServers compares two lists, and IsRecordName checks zone-record
 * hosts with looser label rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Domain;

internal static class DynadotHostName
{
    public const string Apex = "@";
    private const string Wildcard = "*";

    /// <summary>
    /// The length test runs first, so an empty label fails before label[0] is read. For example,
    /// "a-b" passes, while "-ab" and "ab-" fail.
    /// </summary>
    public static bool IsLabel(string label) => label.Length is >= DynadotLimits.MinLength and <= DynadotLimits.MaxLabelLength &&
                                               label[0] != '-' && label[^1] != '-' &&
                                               label.All(character => char.IsAsciiLetterOrDigit(character) || character == '-');

    public static string? Normalize(string? text)
    {
        // TrimEnd removes every trailing dot. For example, " Example.COM. " becomes "example.com".
        var name = text?.Trim().TrimEnd('.').ToLowerInvariant();
        if (string.IsNullOrEmpty(name) || name.Length > DynadotLimits.MaxNameLength)
        {
            return null;
        }

        var labels = name.Split('.');
        // At least two labels are required, so "localhost" returns null. "a..b" also returns null
        // because its empty middle label fails IsLabel.
        return labels.Length >= 2 && labels.All(IsLabel) ? name : null;
    }

    /// Distinct, normalized nameservers in their given order, bounded to Dynadot's own limit.
    public static IReadOnlyList<string>? NormalizeServers(IEnumerable<string> servers)
    {
        var normalized = new List<string>();
        foreach (var server in servers)
        {
            var name = Normalize(server);
            // A duplicate is checked after normalization, so "NS1.x.com" and "ns1.x.com." count as
            // the same server. A bad or repeated entry rejects the whole list rather than being
            // skipped.
            if (name is null || normalized.Contains(name))
            {
                return null;
            }

            normalized.Add(name);
        }

        // An empty input gives an empty list, not null.
        return normalized.Count <= DynadotLimits.MaxNameservers ? normalized : null;
    }

    /// <summary>
    /// Order is ignored, so ["a","b"] matches ["b","a"]. The comparison is ordinal, so names that
    /// differ only in case do not match.
    /// </summary>
    public static bool SameServers(IReadOnlyList<string> first, IReadOnlyList<string> second) =>
        first.Count == second.Count && !first.Except(second, StringComparer.Ordinal).Any();

    /// Zone-record host names: the apex marker, or labels that may carry a leading wildcard.
    public static bool IsRecordName(string host) => !string.IsNullOrEmpty(host) && host.Length <= DynadotLimits.MaxNameLength &&
                                                    (host == Apex || host.Split('.').All(IsRecordLabel));

    /// <summary>
    /// Unlike IsLabel, this accepts underscores, so "_dmarc" passes, and it does not check where
    /// hyphens sit. A trailing dot leaves an empty label, which fails.
    /// </summary>
    private static bool IsRecordLabel(string label) => label == Wildcard ||
                                                       (label.Length is >= DynadotLimits.MinLength and <= DynadotLimits.MaxLabelLength &&
                                                        label.All(character => char.IsAsciiLetterOrDigit(character) || character is '-' or '_'));
}
