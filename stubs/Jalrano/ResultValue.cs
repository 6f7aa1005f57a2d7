// Stands in for the Jalrano framework, which can't be had: the envelope every route answers with.
namespace Jalrano;

public enum CodeStatus
{
    success,
    errors
}

public class ResultValue
{
    /// <summary>A new envelope for the current request, holding success.</summary>
    public static ResultValue Current => new ResultValue();

    public CodeStatus Code { get; set; } = CodeStatus.success;

    public string? Msg { get; set; }

    public object? Data { get; set; }
}
