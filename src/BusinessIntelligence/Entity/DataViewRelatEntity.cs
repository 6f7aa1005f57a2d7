/*
 * Records a link between two data views, PId being the upper view and JoinId the joined one; a
 * relation is looked up by that pair, and its other columns are stored as the client sends them.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessIntelligence.Entity
{
    /// <summary>
    /// 数据视图-关联关系表
    /// </summary>
    [Table("_dva_dataview_related")]
    public class DataViewRelatEntity : BaseEntity
    {
        public string? Name { get; set; }
        public string? SSource { get; set; }
        public string? WSource { get; set; }
        public string? Field { get; set; }
        public string? MainId { get; set; }
        public string? Cells { get; set; }
        public string? Formula { get; set; }
        public string? TableName { get; set; }
        public string? Statistics { get; set; }
        public int Number { get; set; }
        /// <summary>
        /// 上级视图
        /// </summary>
        public int PId { get; set; }
        /// <summary>
        /// 关联视图
        /// </summary>
        public int JoinId { get; set; }
    }
}
