/*
 * Holds one report's answer: a page of rows with the count of all matching rows, the table
 * columns, and for templates the print data, sub-template id and key names.
 */
namespace BusinessIntelligence.Models
{
    /// <summary>
    /// 填报数据
    /// </summary>
    public class ReportModel
    {
        public int TotalCount { get; set; }
        public IEnumerable<object>? DataList { get; set; }
        public int SlaveId { get; set; }
        public string? MainOnIdName { get; set; }
        public string? SlaveOnIdName { get; set; }
        public string? PrintData { get; set; }
        public IEnumerable<object>? TableColumn { get; set; }
    }
}
