using System.Linq;
using System.Net;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Mapping;

/// <summary>Reads a rejection by structure, then by Dynadot's wording where the wording is all there is.</summary>
internal static class DynadotFailures
{
    // The wording carries the failure where no structural code does.
    private const string DomainPlaceholder = "[domain_name]";
    /// <summary>
    /// The sentence must carry something beyond this prefix, not just whitespace, to count as busy.
    /// </summary>
    private const string BusyPrefix = "There is another command processing for ";
    private const string OrderExists = "Order exists already.";
    private const string NoAccount = "Can not find the account.";

    /// <summary>
    /// Templates holding the placeholder match only when the subject is known. With "example.com"
    /// the second becomes "Can not find the example.com in the account."
    /// </summary>
    private static readonly string[] AbsentWithDomain =
    [
        "Can not find the domain in the account.",
        "Can not find the [domain_name] in the account.",
        "Can not find the [domain_name].",
        "Can not find the transferring order in the domain.",
        "No order found.",
        "Can not find the contact.",
    ];

    private static readonly string[] AccountForbidden =
    [
        "Your account is unable to submit new orders.",
        "You are disabled from buying CNNIC domain.",
    ];

    private static readonly string[] NotRegistrable =
    [
        "The domain is not available",
        "The domain is not available.",
        "This domain is a premium domain, please use register_premium option.",
        "This domain is a premium domain, please specify transfer premium.",
        "The central registry says that this is a premium domain.",
        "The domain is already owned by your account and cannot be purchased again.",
    ];

    private static readonly string[] ContactRejected =
    [
        "The zip/postal code for this contact record is invalid.",
        "The address exceeds the maximum length",
        "The phone_number is invalid. Only the digits 0-9, '-', '.', '(', ')' and ' ' are allowed.",
        "The phone_number is too long.",
        "The phone_cc is not a valid country code. Only the digits 0-9 are allowed.",
        "The contact info contains invalid characters",
        "No matching language, charset problem.",
    ];

    private static readonly string[] NameserverRejected =
    [
        "Please enter a valid nameserver looks like this: ns1.example.com",
        "The name server must be a registered server.",
        "You can not use the same name server twice.",
        "The nameserver_list exceeds the maximum length",
    ];

    /// <summary>The failure the reply reads as, or <see langword="null"/> when the contract cannot classify it.</summary>
    /// <param name="error">What the reply said.</param>
    /// <param name="subject">The domain the call was about, or <see langword="null"/> when it had none.</param>
    /// <returns>The failure, or <see langword="null"/> when the reply is not one the contract classifies.</returns>
    public static DynadotFailure? Classify(DynadotError error, string? subject)
    {
        string? sentence = error.Description;

        // 401 and 402 are classified by status alone. Other statuses need a documented sentence,
        // and anything else stays unclassified.
        return error.Status switch
        {
            HttpStatusCode.Unauthorized => DynadotFailure.AccessDenied,
            HttpStatusCode.PaymentRequired => DynadotFailure.InsufficientFunds,
            HttpStatusCode.Forbidden => Matches(AccountForbidden, sentence, null) ? DynadotFailure.AccessDenied : null,
            HttpStatusCode.NotFound => ClassifyAbsence(sentence, subject),
            HttpStatusCode.Conflict => ClassifyConflict(sentence),
            HttpStatusCode.BadRequest => ClassifyRejection(sentence),
            _ => null,
        };
    }

    /// <summary>Whether the reply says another command is already working the name.</summary>
    /// <param name="error">What the reply said.</param>
    /// <returns><see langword="true"/> when the reply says the name is busy.</returns>
    public static bool IsBusy(DynadotError error)
    {
        // Only a 400 can mean busy, whatever a sentence under another status says.
        return error.Status == HttpStatusCode.BadRequest
            && error.Description is { } sentence
            && sentence.StartsWith(BusyPrefix, StringComparison.Ordinal)
            && !sentence.AsSpan(BusyPrefix.Length).IsWhiteSpace();
    }

    private static DynadotFailure? ClassifyAbsence(string? sentence, string? subject)
    {
        // Under 404 a missing account means access denied, not a missing domain.
        if (sentence == NoAccount)
        {
            return DynadotFailure.AccessDenied;
        }

        return Matches(AbsentWithDomain, sentence, subject) ? DynadotFailure.NotFound : null;
    }

    private static DynadotFailure? ClassifyConflict(string? sentence)
    {
        if (sentence == OrderExists)
        {
            return DynadotFailure.OrderExists;
        }

        return Matches(NotRegistrable, sentence, null) ? DynadotFailure.DomainUnavailable : null;
    }

    private static DynadotFailure? ClassifyRejection(string? sentence)
    {
        if (Matches(ContactRejected, sentence, null))
        {
            return DynadotFailure.ContactInvalid;
        }

        return Matches(NameserverRejected, sentence, null) ? DynadotFailure.NameserverInvalid : null;
    }

    /// <summary>
    /// Matching is exact ordinal equality, with no trimming or case folding. A null sentence never
    /// matches.
    /// </summary>
    private static bool Matches(string[] documented, string? sentence, string? subject)
    {
        if (sentence is null)
        {
            return false;
        }

        return documented.Any(template => template.Contains(DomainPlaceholder, StringComparison.Ordinal)
            ? subject is not null && sentence == template.Replace(DomainPlaceholder, subject, StringComparison.Ordinal)
            : sentence == template);
    }
}
