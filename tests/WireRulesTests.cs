/*
 * Checks the static rules that read Dynadot replies. DynadotFailures maps an HTTP status and an
 * error sentence to a DynadotFailure. DynadotErrorReader takes the description out of an error
 * body. DynadotWireValues parses flags, timestamps, TTLs and order ids. DynadotDomainReader turns
 * a domain_info payload into DynadotDomainInfo. Each rule gives null or false for input it does
 * not recognise, and the tests pin both the shapes that are accepted and the ones that are
 * declined.
 */
using System.Net;
using System.Text.Json;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain.Enums;
using Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure;
using Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Mapping;
using Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Tests;

/// <summary>The rules that read Dynadot's replies: refusals, scalar values and the domain view.</summary>
public sealed class WireRulesTests
{
    /// <summary>
    /// The subject is the domain name that some error sentences contain.
    /// </summary>
    private static DynadotFailure? Classify(HttpStatusCode status, string? sentence, string? subject = null) =>
        DynadotFailures.Classify(new DynadotError(status, sentence), subject);

    private static JsonElement Json(string text) => JsonDocument.Parse(text).RootElement;

    [Fact]
    public void FailuresClassifyByStatusThenByExactSentence()
    {
        // For 401 and 402 the status alone decides, whatever the sentence says; other statuses
        // need a sentence they recognise.
        Assert.Equal(DynadotFailure.AccessDenied, Classify(HttpStatusCode.Unauthorized, null));
        Assert.Equal(DynadotFailure.InsufficientFunds, Classify(HttpStatusCode.PaymentRequired, "anything"));
        Assert.Equal(DynadotFailure.AccessDenied, Classify(HttpStatusCode.Forbidden, "Your account is unable to submit new orders."));
        Assert.Null(Classify(HttpStatusCode.Forbidden, "Forbidden."));
        Assert.Equal(DynadotFailure.AccessDenied, Classify(HttpStatusCode.NotFound, "Can not find the account."));
        Assert.Equal(DynadotFailure.OrderExists, Classify(HttpStatusCode.Conflict, "Order exists already."));
        Assert.Equal(DynadotFailure.DomainUnavailable, Classify(HttpStatusCode.Conflict, "The domain is not available."));
        Assert.Equal(DynadotFailure.ContactInvalid, Classify(HttpStatusCode.BadRequest, "The phone_number is too long."));
        Assert.Equal(DynadotFailure.NameserverInvalid, Classify(HttpStatusCode.BadRequest, "You can not use the same name server twice."));
        // A lower-case first letter fails, so sentences match case-sensitively.
        Assert.Null(Classify(HttpStatusCode.BadRequest, "the phone_number is too long."));
        // The sentence without its final period fails, so a prefix does not match.
        Assert.Null(Classify(HttpStatusCode.Conflict, "Order exists already."[..^1]));
        // A known sentence under status 500 fails; status and sentence must match as a pair.
        Assert.Null(Classify(HttpStatusCode.InternalServerError, "Order exists already."));
    }

    [Fact]
    public void AbsenceTemplatesNamingTheDomainMatchOnlyWithItsSubject()
    {
        const string sentence = "Can not find the example.com in the account.";
        // A sentence that names a domain matches only when the subject is that same domain;
        // without a subject it does not match.
        Assert.Equal(DynadotFailure.NotFound, Classify(HttpStatusCode.NotFound, sentence, "example.com"));
        Assert.Null(Classify(HttpStatusCode.NotFound, sentence, "other.com"));
        Assert.Null(Classify(HttpStatusCode.NotFound, sentence));
        // A sentence that names no domain matches without a subject.
        Assert.Equal(DynadotFailure.NotFound, Classify(HttpStatusCode.NotFound, "Can not find the contact."));
    }

    [Fact]
    public void BusyIsOnlyABadRequestNamingTheOtherCommand()
    {
        const string busy = "There is another command processing for example.com";
        // Busy needs status 400 and a name after the fixed text; a conflict status or a blank tail
        // is not busy.
        Assert.True(DynadotFailures.IsBusy(new DynadotError(HttpStatusCode.BadRequest, busy)));
        Assert.False(DynadotFailures.IsBusy(new DynadotError(HttpStatusCode.Conflict, busy)));
        Assert.False(DynadotFailures.IsBusy(new DynadotError(HttpStatusCode.BadRequest, "There is another command processing for  ")));
    }

    [Fact]
    public void ErrorReaderKeepsOnlyAUsableDescription()
    {
        // The description is kept only from a JSON body and only when it is not empty. A body that
        // is not JSON, an empty string, or a 301-character description all give null.
        Assert.Equal("No order found.",
            DynadotErrorReader.Read(HttpStatusCode.NotFound, """{"code":404,"error":{"description":"No order found."}}""").Description);
        Assert.Null(DynadotErrorReader.Read(HttpStatusCode.NotFound, "<html>not json</html>").Description);
        Assert.Null(DynadotErrorReader.Read(HttpStatusCode.NotFound, """{"error":{"description":""}}""").Description);
        Assert.Null(DynadotErrorReader.Read(HttpStatusCode.NotFound, $$$"""{"error":{"description":"{{{new string('x', 301)}}}"}}""").Description);
    }

    [Fact]
    public void WireValuesTellAbsentFromMalformed()
    {
        // An absent value and JSON null both succeed with a null flag, while an unknown word or a
        // JSON boolean fails. This lets callers tell a missing value from a malformed one.
        Assert.True(DynadotWireValues.TryFlag(null, out bool? flag) && flag is null);
        Assert.True(DynadotWireValues.TryFlag(Json("null"), out flag) && flag is null);
        Assert.True(DynadotWireValues.TryFlag(Json("\"No\""), out flag) && flag == false);
        Assert.False(DynadotWireValues.TryFlag(Json("\"yes\""), out _));
        Assert.False(DynadotWireValues.TryFlag(Json("true"), out _));

        // Timestamps are milliseconds written as a string; a negative value or a fractional number
        // fails.
        Assert.True(DynadotWireValues.TryTimestamp(Json("\"1700000000000\""), out DateTimeOffset? at));
        Assert.Equal(DateTimeOffset.FromUnixTimeMilliseconds(1_700_000_000_000), at);
        Assert.False(DynadotWireValues.TryTimestamp(Json("\"-5\""), out _));
        Assert.False(DynadotWireValues.TryTimestamp(Json("1.5"), out _));

        Assert.True(DynadotWireValues.TryTtl(Json("\"3600\""), out int ttl) && ttl == 3600);
        // A TTL too large for the int result fails instead of overflowing.
        Assert.False(DynadotWireValues.TryTtl(Json("4294967296"), out _));

        // Leading zeros are dropped from an order id, and zero means no id at all.
        Assert.Equal("42", DynadotWireValues.OrderId(Json("\"0042\"")));
        Assert.Null(DynadotWireValues.OrderId(Json("0")));
    }

    [Fact]
    public void DomainReaderDeclinesAMalformedView()
    {
        DynadotDomainName name = DynadotDomainName.TryParse("example.com")!;
        // Wraps the fragment as domain_info and reads it for the expected name, so a mismatched
        // domain_name can be tested.
        DynadotDomainInfo? Read(string info) =>
            DynadotDomainReader.Read(name, DynadotJson.TryRead<DynadotDomainDataWire>($$"""{"domain_info":{{info}}}""")!);

        DynadotDomainInfo good = Read("""
            {"domain_name":"EXAMPLE.com","status":"active","locked":"Yes","renew_option":"auto",
             "glue_info":{"glue_type":"dns","ttl":"300","nameserver_list":[{"server_name":"NS1.Example.com."}],
               "dns_main_list":[{"record_type":"mx","record_value1":"mx.example.com","record_value2":"10"},{"record_type":"caa","record_value1":"x"}],
               "dns_sub_list":[{"sub_host":"www","record_type":"a","record_value1":"192.0.2.1"}]}}
            """)!;
        // Yes reads as locked, the dns glue type marks the zone as hosted, and the group ttl of
        // 300 applies to each record.
        Assert.Equal((true, true, 300), (good.Locked, good.ZoneHosted, good.Records[0].Ttl));
        // Nameservers are lowercased and lose their trailing dot.
        Assert.Equal(["ns1.example.com"], good.Nameservers);
        // Main-list records get the host @ and sub-list records keep sub_host; the caa entry is
        // skipped, so only two records remain.
        Assert.Equal(["@", "www"], good.Records.Select(record => record.Host));

        // A different domain_name, an unknown status, a bad locked or privacy word, an MX without
        // a priority value, or a sub record without sub_host each make the whole view null.
        Assert.Null(Read("""{"domain_name":"other.com","status":"active"}"""));
        Assert.Null(Read("""{"status":"parked"}"""));
        Assert.Null(Read("""{"status":"active","locked":"maybe"}"""));
        Assert.Null(Read("""{"status":"active","privacy":"some"}"""));
        Assert.Null(Read("""{"status":"active","glue_info":{"glue_type":"dns","dns_main_list":[{"record_type":"mx","record_value1":"mx.example.com"}]}}"""));
        Assert.Null(Read("""{"status":"active","glue_info":{"glue_type":"dns","dns_sub_list":[{"record_type":"a","record_value1":"192.0.2.1"}]}}"""));
    }
}
