/*
 * Carries the source id and the SQL whose result columns MasterViewField reads.
 */
namespace BusinessIntelligence.Models
{
    /// <summary>
    /// 读取字段列：数据源及SQL
    /// </summary>
    public class DataTableModel
    {
        public int DsId { get; set; }
        public string? SSource { get; set; }
    }
}
