/*
 * Sends one prepared Dynadot call through the SDK transport and turns the outcome into either a
 * reply or a DynadotApiException. Build attaches the bearer key, a JSON Accept header, a fresh
 * request id and, for signed calls, an HMAC over path, id and body. SendAsync then checks the
 * final host, raises 429 and 5xx statuses as faults, and reads a bounded UTF-8 body for every
 * other status. Transport failures raised by PluginHttp are mapped to a fault kind through KindOf,
 * and every fault carries the call's operation and request id.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Http;
using Hostpanel.Sdk.Plugins.Provisioning;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure;

/// <summary>
/// Dynadot's envelope over the shared HTTP path: bearer authorization, a request id per call, and — where the
/// operation signs — an HMAC signature. The transport itself is the SDK's.
/// </summary>
internal sealed class DynadotHttp
{
    private const string AuthorizationScheme = "Bearer";
    private const string JsonMediaType = "application/json";
    private const string RequestIdHeader = "X-Request-ID";
    private const string SignatureHeader = "X-Signature";

    private readonly IPanelTransport _transport;
    private readonly TimeSpan _deadline;
    private readonly PluginHttp _http;

    public DynadotHttp(IPanelTransport transport, TimeSpan deadline, TimeProvider time)
    {
        _transport = transport;
        _deadline = deadline;
        _http = new PluginHttp(time);
    }

    public async Task<DynadotHttpReply> SendAsync(DynadotConnection connection, DynadotCall call, CancellationToken ct)
    {
        // The id is created before the try block, so any fault, including a transport failure,
        // reports the same id the request sent in X-Request-ID and in its signature.
        string requestId = Guid.NewGuid().ToString("D");
        try
        {
            HttpClient client = _transport.CreateClient();
            using HttpRequestMessage request = Build(connection, call, requestId);
            using HttpResponseMessage response = await _http.SendAsync(client, request, _deadline, ct);
            // This runs before any status check, so host validation applies to every response,
            // including rate-limit and server-error ones.
            PluginHttp.EnsureFinalHost(response, connection.BaseUri);

            if (response.StatusCode == HttpStatusCode.TooManyRequests)
            {
                throw Fault(call, DynadotUnavailableKind.RateLimited, (int)response.StatusCode, requestId);
            }

            if (DynadotStatusRanges.IsServerError(response.StatusCode))
            {
                throw Fault(call, DynadotUnavailableKind.ServerError, (int)response.StatusCode, requestId);
            }

            // Every status other than 429 and 5xx, including 4xx, is returned to the caller with
            // its body, which may hold Dynadot's own error detail.
            byte[] bytes = await _http.ReadBoundedAsync(response, DynadotLimits.MaxResponseBytes, _deadline, ct);
            return new DynadotHttpReply(response.StatusCode, Encoding.UTF8.GetString(bytes), requestId);
        }
        catch (PluginHttpException failure)
        {
            // No HTTP status is attached here, even when a response had arrived before the
            // failure.
            throw Fault(call, KindOf(failure.Fault), null, requestId);
        }
    }

    /// <summary>
    /// Any SDK fault other than these three is reported as Unreachable.
    /// </summary>
    private static DynadotUnavailableKind KindOf(PluginHttpFault fault) => fault switch
    {
        PluginHttpFault.TooLarge => DynadotUnavailableKind.TooLarge,
        PluginHttpFault.RedirectedAway => DynadotUnavailableKind.RedirectedAway,
        PluginHttpFault.TimedOut => DynadotUnavailableKind.TimedOut,
        _ => DynadotUnavailableKind.Unreachable,
    };

    private static DynadotApiException Fault(DynadotCall call, DynadotUnavailableKind kind, int? status, string requestId) =>
        new(call.Operation, kind, status, requestId);

    private static HttpRequestMessage Build(DynadotConnection connection, DynadotCall call, string requestId)
    {
        var request = new HttpRequestMessage(call.Method, new Uri(connection.BaseUri, call.PathAndQuery));
        request.Headers.Authorization = new AuthenticationHeaderValue(AuthorizationScheme, connection.Key);
        request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(JsonMediaType));
        request.Headers.Add(RequestIdHeader, requestId);

        if (call.JsonBody is not null)
        {
            request.Content = new StringContent(call.JsonBody, Encoding.UTF8);
            request.Content.Headers.ContentType = new MediaTypeHeaderValue(JsonMediaType);
        }

        if (call.Signed)
        {
            // The signature covers PathAndQuery exactly as given, not the resolved absolute URI.
            // An absent body is signed as an empty string, so a call with no body and a call with
            // an empty body produce the same signature.
            request.Headers.Add(SignatureHeader, DynadotSignature.Sign(connection, call.PathAndQuery, requestId, call.JsonBody ?? string.Empty));
        }

        return request;
    }
}
