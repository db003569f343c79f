using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Registrar;
using Renrelia.Hostpanel.Plugins.Dynadot.Application.Interfaces;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Application;

/// <summary>
/// Turns raw settings and a domain into a checked connection, a parsed name and the registrar's
/// view of that domain.
/// </summary>
internal sealed class DynadotDomainLoader
{
    private readonly IDynadotApi _api;

    public DynadotDomainLoader(IDynadotApi api)
    {
        _api = api;
    }

    /// <summary>
    /// Проверяет настройки, имя домена и то, что аккаунт это домен видит. Несостоявшийся
    /// разбор отдаётся причиной; известный домен отдаётся вместе со своим подключением и именем,
    /// чтобы вызывающий код больше не собирал их заново.
    /// </summary>
    public async Task<DynadotLoaded<DynadotDomainInfo>> LoadDomainAsync(
        RegistrarConnection raw, RegistrarDomain domain, CancellationToken ct)
    {
        // Unusable settings are reported as AccessDenied before any request is sent.
        DynadotConnection? connection = DynadotConnection.TryCreate(raw);
        if (connection is null)
        {
            return DynadotLoaded<DynadotDomainInfo>.Failed(DynadotFailure.AccessDenied);
        }

        // A name that does not parse is reported as NotFound, and no request is sent.
        DynadotDomainName? name = DynadotDomainName.TryParse(domain.Name);
        if (name is null)
        {
            return DynadotLoaded<DynadotDomainInfo>.Failed(DynadotFailure.NotFound);
        }

        DynadotReply<DynadotDomainInfo> reply = await _api.GetDomainAsync(connection, name, ct);
        return reply.Failure is { } failure
            ? DynadotLoaded<DynadotDomainInfo>.Failed(failure)
            : DynadotLoaded<DynadotDomainInfo>.Found(connection, name, reply.Value);
    }
}
