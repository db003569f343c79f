/*
 * Drives the gateway over a handler that answers each request as the test tells it, pinning how
 * HTTP-level failures surface. Each fault test calls CheckAvailabilityAsync through
 * FaultOfCheckAsync and expects a DynadotApiException whose Kind names the fault: rate limit,
 * server error, oversized body, reply from another host, missed deadline and an unrecognized
 * refusal. The clock is a FakeTimeProvider handed to the gateway, so the deadline test moves time
 * itself instead of waiting. The connection test instead expects its failure inside the result.
 */
using System.Net;
using System.Text;
using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Provisioning;
using Hostpanel.Sdk.Plugins.Registrar;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Time.Testing;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Tests;

/// <summary>The HTTP error paths the jobs rest on, through the gateway over a handler of the test's own.</summary>
public sealed class HttpFaultTests
{
    /// <summary>
    /// Handed to every gateway built by Over, so advancing it moves the clock that the response
    /// deadline is measured on.
    /// </summary>
    private readonly FakeTimeProvider _time = new();

    private static HttpResponseMessage Reply(HttpStatusCode status, string body) =>
        new(status) { Content = new StringContent(body, Encoding.UTF8, "application/json") };

    /// <summary>
    /// Each use builds a fresh gateway over the answering handler, wrapped in the host's
    /// PanelHandlerTransport.
    /// </summary>
    private DynadotGateway Over(Func<HttpRequestMessage, CancellationToken, Task<HttpResponseMessage>> answer) =>
        new(new PanelHandlerTransport(new Answering(answer)), NullLogger.Instance, _time);

    private async Task<DynadotUnavailableKind> FaultOfCheckAsync(Func<HttpRequestMessage, CancellationToken, Task<HttpResponseMessage>> answer)
    {
        var context = new RegistrarAvailabilityContext(PanelHost.Settings("key-1", "secret-1"), "example.com");
        // xUnit's ThrowsAsync passes only on exactly DynadotApiException, not on a derived type;
        // its Kind is the value each test compares.
        return (await Assert.ThrowsAsync<DynadotApiException>(() => Over(answer).CheckAvailabilityAsync(context, default))).Kind;
    }

    [Fact]
    public async Task RateLimitsAndServerErrorsAreFaultsNotRefusals()
    {
        // Both bodies are a bare {}, so the HTTP status alone has to decide the kind: 429 is
        // RateLimited and 502 is ServerError.
        Assert.Equal(DynadotUnavailableKind.RateLimited,
            await FaultOfCheckAsync((_, _) => Task.FromResult(Reply(HttpStatusCode.TooManyRequests, "{}"))));
        Assert.Equal(DynadotUnavailableKind.ServerError,
            await FaultOfCheckAsync((_, _) => Task.FromResult(Reply(HttpStatusCode.BadGateway, "{}"))));
    }

    [Fact]
    public async Task ABodyOverFourMebibytesIsTooLarge()
    {
        // 4 MiB is 4,194,304 bytes; one more ASCII character, one byte in UTF-8, makes 4,194,305
        // and crosses the limit.
        string body = new('x', (4 * 1024 * 1024) + 1);
        Assert.Equal(DynadotUnavailableKind.TooLarge, await FaultOfCheckAsync((_, _) => Task.FromResult(Reply(HttpStatusCode.OK, body))));
    }

    [Fact]
    public async Task AReplyFromAnotherHostIsRedirectedAway()
    {
        Assert.Equal(DynadotUnavailableKind.RedirectedAway, await FaultOfCheckAsync((_, _) =>
        {
            // The body is a valid availability answer, so only the RequestMessage, set to a
            // different host, can make this reply a fault.
            HttpResponseMessage reply = Reply(HttpStatusCode.OK, """{"code":200,"data":{"available":"Yes","premium":"no"}}""");
            reply.RequestMessage = new HttpRequestMessage(HttpMethod.Get, "https://elsewhere.example/");
            return Task.FromResult(reply);
        }));
    }

    [Fact]
    public async Task AReplyPastTheDeadlineTimesOut()
    {
        Assert.Equal(DynadotUnavailableKind.TimedOut, await FaultOfCheckAsync(async (_, ct) =>
        {
            // The fake clock is moved past the deadline before the wait begins, so only the
            // cancellation the deadline triggers can end the infinite delay.
            _time.Advance(DynadotLimits.ResponseDeadline + TimeSpan.FromSeconds(1));
            await Task.Delay(Timeout.Infinite, ct);
            throw new InvalidOperationException("The deadline did not end the wait.");
        }));
    }

    [Fact]
    public async Task ARefusalNoRuleClassifiesIsUnexpected()
    {
        // A well-formed 400 whose description no rule recognizes is reported as Unexpected rather
        // than as a refusal.
        Assert.Equal(DynadotUnavailableKind.Unexpected, await FaultOfCheckAsync((_, _) =>
            Task.FromResult(Reply(HttpStatusCode.BadRequest, """{"code":400,"error":{"description":"Something odd."}}"""))));
    }

    [Fact]
    public async Task AFailedConnectionMakesTheConnectionTestUnreachable()
    {
        // The handler throws as a refused connection would; the connection test turns that into an
        // Unreachable outcome instead of letting the exception escape.
        DynadotGateway gateway = Over((_, _) => throw new HttpRequestException("Connection refused."));
        var result = await gateway.TestConnectionAsync(new(PanelHost.Settings("key-1", "secret-1")), default);
        Assert.Equal(PanelConnectionOutcome.Unreachable, result.Outcome);
    }

    /// <summary>The test's own handler, answering as it is told.</summary>
    private sealed class Answering(Func<HttpRequestMessage, CancellationToken, Task<HttpResponseMessage>> answer) : HttpMessageHandler
    {
        /// <summary>
        /// Passes the request and the token straight to the test's delegate, so a delegate can wait
        /// on the token as the deadline test does.
        /// </summary>
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken ct) => answer(request, ct);
    }
}
