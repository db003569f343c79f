/*
 * Translates between Dynadot's reply and request spellings and the plugin's own enums. Every
 * comparison is exact and ordinal, so case, spaces and parentheses must match. Reading methods
 * return null for a word they do not know, which keeps it apart from a known failure. Writing
 * methods turn an enum back into its request word and throw for a value missing from their table.
 * The renewal, privacy and record-type tables have unique keys and unique values, so a word
 * round-trips through both directions.
 */
namespace Renrelia.Hostpanel.Plugins.Dynadot.Domain;

using global::Hostpanel.Sdk.Plugins.Enums;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain.Enums;

/// <summary>
/// Maps Dynadot's own words to the shared plugin-api vocabulary and back to the request spelling.
/// </summary>
internal static class DynadotWords
{
    /// <summary>
    /// The spelling Dynadot uses for a zone hosted on its own name servers.
    /// </summary>
    public const string HostedZone = "dns";

    // The premium word Dynadot writes for a name at the standard price.
    private const string NotPremium = "no";

    // The status Dynadot writes for a domain that is active.
    private const string ActiveStatus = "active";

    /// <summary>
    /// "active" gives Active, and any word in EndedStatuses gives Failed. Null, or a different case
    /// such as "Active", gives null.
    /// </summary>
    public static DynadotDomainStatus? DomainStatus(string? word)
    {
        if (word == ActiveStatus)
        {
            return DynadotDomainStatus.Active;
        }

        return Array.Exists(EndedStatuses, s => StringComparer.Ordinal.Equals(s, word))
            ? DynadotDomainStatus.Failed
            : null;
    }

    /// <summary>
    /// The three lists are checked in turn and share no entries. "Added" gives Pending, while a
    /// lowercase "transferred" matches nothing and gives null.
    /// </summary>
    public static DynadotTransferState? TransferState(string? word)
    {
        if (Array.Exists(TransferredStatuses, s => StringComparer.Ordinal.Equals(s, word)))
        {
            return DynadotTransferState.Transferred;
        }

        if (Array.Exists(PendingTransferStatuses, s => StringComparer.Ordinal.Equals(s, word)))
        {
            return DynadotTransferState.Pending;
        }

        return Array.Exists(FailedTransferStatuses, s => StringComparer.Ordinal.Equals(s, word))
            ? DynadotTransferState.Failed
            : null;
    }

    /// <summary>
    /// "no" gives false, while "yes" or "unknown" gives true, so an unknown premium state is
    /// treated as premium. Any other word gives null.
    /// </summary>
    public static bool? IsPremium(string? word)
    {
        if (word == NotPremium)
        {
            return false;
        }

        if (Array.Exists(PremiumNames, s => StringComparer.Ordinal.Equals(s, word)))
        {
            return true;
        }

        return null;
    }

    /// <summary>
    /// A field Dynadot answers as "Yes" or "No"; any other word gives null.
    /// </summary>
    public static bool? Flag(string? word)
    {
        // Null is checked first because Dictionary.TryGetValue throws on a null key.
        return word is not null && FlagWords.TryGetValue(word, out var flag) ? flag : null;
    }

    public static DynadotRenewOption? RenewOption(string? word)
    {
        // This is a reverse lookup that scans the values. The cast to a nullable type makes a miss
        // return null instead of default(DynadotRenewOption), the enum's zero value.
        return RenewWords.Where(pair => string.Equals(pair.Value, word, StringComparison.Ordinal))
            .Select(pair => (DynadotRenewOption?)pair.Key)
            .FirstOrDefault();
    }

    /// <summary>
    /// This throws for a value outside the table, such as an integer cast to the enum.
    /// </summary>
    public static string Word(DynadotRenewOption option)
    {
        if (!RenewWords.TryGetValue(option, out var word))
        {
            throw new ArgumentOutOfRangeException(nameof(option), option, "Not a renewal setting.");
        }

        return word;
    }

    public static DynadotPrivacy? Privacy(string? word)
    {
        // Same reverse scan as RenewOption, with the cast for the same reason.
        return PrivacyWords.Where(pair => string.Equals(pair.Value, word, StringComparison.Ordinal))
            .Select(pair => (DynadotPrivacy?)pair.Key)
            .FirstOrDefault();
    }

    public static string Word(DynadotPrivacy privacy)
    {
        if (!PrivacyWords.TryGetValue(privacy, out var word))
        {
            throw new ArgumentOutOfRangeException(nameof(privacy), privacy, "Not a privacy level.");
        }

        return word;
    }

    /// <summary>
    /// The shared record type for a word Dynadot writes, or null for a type the plugin does not map.
    /// </summary>
    public static RegistrarDnsRecordType? RecordType(string? word)
    {
        // Same reverse scan. A reply word such as "A" in capitals does not match and gives null.
        return RecordWords.Where(pair => string.Equals(pair.Value, word, StringComparison.Ordinal))
            .Select(pair => (RegistrarDnsRecordType?)pair.Key)
            .FirstOrDefault();
    }

    /// <summary>
    /// The seven types in RecordWords can be written; any other shared record type throws here.
    /// </summary>
    public static string Word(RegistrarDnsRecordType type)
    {
        if (!RecordWords.TryGetValue(type, out var word))
        {
            throw new ArgumentOutOfRangeException(nameof(type), type, "Not a record type the plugin writes.");
        }

        return word;
    }

    /// <summary>
    /// Lowercase, unlike FlagWords. "unknown" also counts as premium.
    /// </summary>
    private static readonly string[] PremiumNames = { "yes", "unknown" };

    /// <summary>
    /// Capitalised words only, so Flag("yes") gives null even though IsPremium accepts "yes".
    /// </summary>
    private static readonly IReadOnlyDictionary<string, bool> FlagWords =
        new Dictionary<string, bool>(StringComparer.Ordinal)
        {
            ["Yes"] = true,
            ["No"] = false,
        };

    /// <summary>
    /// Every entry makes DomainStatus return Failed. A status that is neither active nor in this
    /// list gives null.
    /// </summary>
    private static readonly string[] EndedStatuses =
    {
        "deleted grace",
        "transferaway",
        "expired",
        "moved (pull)",
        "deleted by cust",
        "deleted by admin",
        "moved (push)",
        "tag released",
        "moved (expired auction)",
        "moved (sold)",
        "deleted by registry",
        "moved (user auction)",
        "transferaway (expired auction)",
        "transferaway (user auction)",
        "transferaway (listing)",
        "moved (last chance auction)",
        "expired (pull)",
        "installment (push back to seller)",
        "moved (portfolio auction)",
        "moved (registry auction)",
        "installment (reverse push back to seller)",
        "expired (auction)",
    };

    private static readonly string[] TransferredStatuses = { "Transferred" };

    /// <summary>
    /// Both words give Pending.
    /// </summary>
    private static readonly string[] PendingTransferStatuses = { "Created", "Added" };

    /// <summary>
    /// Both spellings of cancelled give Failed, alongside "Failed" and "Not Transfered".
    /// </summary>
    private static readonly string[] FailedTransferStatuses = { "Failed", "Not Transfered", "Cancelled", "Canceled" };

    /// <summary>
    /// Word(DynadotRenewOption.Auto) gives "auto", and RenewOption("auto") gives Auto back.
    /// </summary>
    private static readonly IReadOnlyDictionary<DynadotRenewOption, string> RenewWords =
        new Dictionary<DynadotRenewOption, string>
        {
            [DynadotRenewOption.Auto] = "auto",
            [DynadotRenewOption.DoNot] = "donot",
            [DynadotRenewOption.Reset] = "reset",
        };

    /// <summary>
    /// "partial" reads as Partial, and a word outside these three reads as null.
    /// </summary>
    private static readonly IReadOnlyDictionary<DynadotPrivacy, string> PrivacyWords =
        new Dictionary<DynadotPrivacy, string>
        {
            [DynadotPrivacy.Off] = "off",
            [DynadotPrivacy.Partial] = "partial",
            [DynadotPrivacy.Full] = "full",
        };

    /// <summary>
    /// Request and reply spellings are both lowercase. A shared record type outside these seven
    /// cannot be written and reads back as null.
    /// </summary>
    private static readonly IReadOnlyDictionary<RegistrarDnsRecordType, string> RecordWords =
        new Dictionary<RegistrarDnsRecordType, string>
        {
            [RegistrarDnsRecordType.A] = "a",
            [RegistrarDnsRecordType.Aaaa] = "aaaa",
            [RegistrarDnsRecordType.Cname] = "cname",
            [RegistrarDnsRecordType.Mx] = "mx",
            [RegistrarDnsRecordType.Txt] = "txt",
            [RegistrarDnsRecordType.Srv] = "srv",
            [RegistrarDnsRecordType.Ns] = "ns",
        };
}
