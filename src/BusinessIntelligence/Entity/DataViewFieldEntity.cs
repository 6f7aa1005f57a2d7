/*
 * Describes one column of a master data view: the source database, table and field it reads, its
 * label, formula, cell and row, and its place in the list. Rows go to the table named in the
 * attribute, not to one named after the class.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessIntelligence.Entity
{
    /// <summary>
    /// 视图soure字段配置
    /// </summary>
    [Table("DataViewFieidEntity")]
    public class DataViewFieldEntity : BaseEntity
    {
        /// <summary>
        /// 所属主数据视图
        /// </summary>
        public int PId { get; set; }
        /// <summary>
        /// Lower SortCode comes first when a view's fields are listed.
        /// </summary>
        public int SortCode { get; set; }
        public int FieldType { get; set; }
        public int FieldProperties { get; set; }
        public string? DatabaseName { get; set; }
        public string? DataTableName { get; set; }
        public string? DataTableField { get; set; }
        public string? Displays { get; set; }
        public string? Formula { get; set; }
        public string? Cells { get; set; }
        public string? RowCode { get; set; }
        public string? TableName { get; set; }
        public string? Tabld { get; set; }
    }
}
