/*
 * Holds the outcome of a call: a null Failure means success. The non-generic form reuses one
 * shared Accepted instance.
 */
using Renrelia.Hostpanel.Plugins.Dynadot.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Domain;

internal sealed class DynadotReply
{
    private DynadotReply(DynadotFailure? failure) => Failure = failure;

    public DynadotFailure? Failure { get; }

    public static DynadotReply Refused(DynadotFailure failure) => new(failure);

    public static readonly DynadotReply Accepted = new(null);
}

internal sealed class DynadotReply<T>
    where T : class
{
    private readonly T? _value;

    private DynadotReply(T? value, DynadotFailure? failure)
    {
        _value = value;
        Failure = failure;
    }

    public DynadotFailure? Failure { get; }

    /// <summary>
    /// Reading Value on a refused reply throws InvalidOperationException rather than returning
    /// null, so check Failure first.
    /// </summary>
    public T Value => _value ?? throw new InvalidOperationException("A refused call read nothing.");

    public static DynadotReply<T> Answered(T value) => new(value, null);

    public static DynadotReply<T> Refused(DynadotFailure failure) => new(null, failure);
}
