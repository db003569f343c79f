using Renrelia.Hostpanel.Plugins.Dynadot.Domain;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Application;

/// <summary>
/// Итог загрузки домена Dynadot: либо его данные вместе с тем, что нужно для его изменения,
/// либо причина, по которой домен недоступен.
/// </summary>
internal sealed class DynadotLoaded<T>
    where T : class
{
    private readonly DynadotConnection? _connection;
    private readonly DynadotDomainName? _name;
    /// <summary>
    /// Either a value or a failure. Connection and name are set only by Found and are both null
    /// after Failed.
    /// </summary>
    private readonly DynadotReply<T> _reply;

    private DynadotLoaded(DynadotConnection? connection, DynadotDomainName? name, DynadotReply<T> reply)
    {
        _connection = connection;
        _name = name;
        _reply = reply;
    }

    /// <summary>
    /// Check this before reading Connection or Name; both throw InvalidOperationException when the
    /// load failed.
    /// </summary>
    public DynadotFailure? Failure => _reply.Failure;

    /// <summary>Подключение домена; у неудачной загрузки его нет.</summary>
    public DynadotConnection Connection =>
        _connection ?? throw NothingLoaded();

    /// <summary>Имя домена; у неудачной загрузки он не назван.</summary>
    public DynadotDomainName Name =>
        _name ?? throw NothingLoaded();

    /// <summary>
    /// Read only once Failure is null. After a failed load the result depends on DynadotReply.
    /// </summary>
    public T Value => _reply.Value;

    public static DynadotLoaded<T> Found(DynadotConnection connection, DynadotDomainName name, T value)
    {
        return new DynadotLoaded<T>(connection, name, DynadotReply<T>.Answered(value));
    }

    /// <summary>
    /// Carries no connection and no name, so callers must stop on Failure.
    /// </summary>
    public static DynadotLoaded<T> Failed(DynadotFailure failure)
    {
        return new DynadotLoaded<T>(null, null, DynadotReply<T>.Refused(failure));
    }

    private static InvalidOperationException NothingLoaded()
    {
        return new InvalidOperationException("The read failed, so there is nothing loaded.");
    }
}
