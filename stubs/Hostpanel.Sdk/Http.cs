// Stands in for the host panel's plugin SDK (no registry serves it): the bounded HTTP path plug-ins send through.
using Hostpanel.Sdk.Plugins.Enums;

namespace Hostpanel.Sdk.Plugins.Http;

/// <summary>An HTTP exchange that gave no usable response, and why.</summary>
public sealed class PluginHttpException(PluginHttpFault fault)
    : Exception($"The HTTP exchange failed: {fault}.")
{
    public PluginHttpFault Fault { get; } = fault;
}

/// <summary>Sends and reads within a deadline measured on the given clock, and bounds what is read.</summary>
public sealed class PluginHttp(TimeProvider time)
{
    private const int ChunkBytes = 81_920;

    public Task<HttpResponseMessage> SendAsync(
        HttpClient client, HttpRequestMessage request, TimeSpan deadline, CancellationToken ct) =>
        WithinAsync(token => client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, token), deadline, ct);

    /// <summary>The body, or TooLarge as soon as it passes <paramref name="maxBytes"/>.</summary>
    public Task<byte[]> ReadBoundedAsync(
        HttpResponseMessage response, int maxBytes, TimeSpan deadline, CancellationToken ct) =>
        WithinAsync(async token =>
        {
            if (response.Content.Headers.ContentLength > maxBytes)
            {
                throw new PluginHttpException(PluginHttpFault.TooLarge);
            }

            await using Stream stream = await response.Content.ReadAsStreamAsync(token);
            using var body = new MemoryStream();
            byte[] chunk = new byte[ChunkBytes];
            int read;
            while ((read = await stream.ReadAsync(chunk, token)) > 0)
            {
                if (body.Length + read > maxBytes)
                {
                    throw new PluginHttpException(PluginHttpFault.TooLarge);
                }

                body.Write(chunk, 0, read);
            }

            return body.ToArray();
        }, deadline, ct);

    /// <summary>Throws RedirectedAway when the response came from another host than the base URI's.</summary>
    public static void EnsureFinalHost(HttpResponseMessage response, Uri baseUri)
    {
        Uri? final = response.RequestMessage?.RequestUri;
        if (final is not null && !string.Equals(final.Host, baseUri.Host, StringComparison.OrdinalIgnoreCase))
        {
            throw new PluginHttpException(PluginHttpFault.RedirectedAway);
        }
    }

    private async Task<T> WithinAsync<T>(Func<CancellationToken, Task<T>> work, TimeSpan deadline, CancellationToken ct)
    {
        using var timer = new CancellationTokenSource(deadline, time);
        using var linked = CancellationTokenSource.CreateLinkedTokenSource(ct, timer.Token);
        try
        {
            return await work(linked.Token);
        }
        catch (OperationCanceledException) when (!ct.IsCancellationRequested)
        {
            // The caller's own cancellation stays a cancellation; only the deadline is a fault.
            throw new PluginHttpException(PluginHttpFault.TimedOut);
        }
        catch (Exception failure) when (failure is HttpRequestException or IOException)
        {
            throw new PluginHttpException(PluginHttpFault.Unreachable);
        }
    }
}
