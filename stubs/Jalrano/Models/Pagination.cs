// Stands in for the Jalrano framework, which can't be had: a page request and its answer.
namespace Jalrano.Models;

public class Pagination
{
    public int Page { get; set; } = 1;

    public int Rows { get; set; } = 10;

    public string? ConditionJson { get; set; }
}

public class QueryResult
{
    public int Count { get; set; }

    public object? Data { get; set; }
}
