/*
 * Configures one field of a fill-in template, tied to the template by PId: the source table and
 * column, its label, formula, statistic, filter and sum format, and its cell and row positions.
 */
namespace BusinessIntelligence.Entity
{
    /// <summary>
    /// 字段配置
    /// </summary>
    public class FieldEntity : BaseEntity
    {
        /// <summary>
        /// 所属模板
        /// </summary>
        public int PId { get; set; }
        public string? TableName { get; set; }
        public string? DataTableName { get; set; }
        public string? DataTableField { get; set; }
        /// <summary>
        /// When Displays is empty the report labels the column with DataTableField instead, as the
        /// price field shows in the tests.
        /// </summary>
        public string? Displays { get; set; }
        public string? Formula { get; set; }
        public string? Statistics { get; set; }
        public string? Filter { get; set; }
        public string? SumFormat { get; set; }
        public int Cells { get; set; }
        public int RowCode { get; set; }
        public int State { get; set; }
        public int Types { get; set; }
        /// <summary>
        /// 1 合计
        /// </summary>
        public int SumFlag { get; set; }
    }
}
