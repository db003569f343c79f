// Stands in for the host panel's plugin SDK (no registry serves it): the results a plug-in hands back.
namespace Hostpanel.Sdk.Plugins.Results;

/// <summary>How a plug-in call ended.</summary>
public enum ResultOutcome
{
    Done = 1,
    AlreadyDone,
    NotFound,
    Refused,
}

/// <summary>The end of a call that changes something: its outcome and, when refused, the reason.</summary>
public sealed record OperationResult<TReason>
    where TReason : struct, Enum
{
    private OperationResult(ResultOutcome outcome, TReason? reason)
    {
        Outcome = outcome;
        Reason = reason;
    }

    public ResultOutcome Outcome { get; }

    public TReason? Reason { get; }

    public static OperationResult<TReason> Done() => new(ResultOutcome.Done, null);

    public static OperationResult<TReason> AlreadyDone() => new(ResultOutcome.AlreadyDone, null);

    public static OperationResult<TReason> NotFound() => new(ResultOutcome.NotFound, null);

    public static OperationResult<TReason> Refused(TReason reason) => new(ResultOutcome.Refused, reason);
}

/// <summary>The end of a call that answers with a value: its outcome, the value and, when refused, the reason.</summary>
public sealed record ValueResult<T, TReason>
    where TReason : struct, Enum
{
    private ValueResult(ResultOutcome outcome, T? value, TReason? reason)
    {
        Outcome = outcome;
        Value = value;
        Reason = reason;
    }

    public ResultOutcome Outcome { get; }

    public T? Value { get; }

    public TReason? Reason { get; }

    public static ValueResult<T, TReason> Done(T value) => new(ResultOutcome.Done, value, null);

    public static ValueResult<T, TReason> AlreadyDone(T value) => new(ResultOutcome.AlreadyDone, value, null);

    public static ValueResult<T, TReason> NotFound() => new(ResultOutcome.NotFound, default, null);

    public static ValueResult<T, TReason> Refused(TReason reason) => new(ResultOutcome.Refused, default, reason);
}
