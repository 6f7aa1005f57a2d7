namespace BusinessIntelligence.Entity
{
    /// <summary>
    /// 模板配置表
    /// </summary>
    public class DrtemplateSheetEntity : BaseEntity
    {
        /// <summary>
        /// 所属模板
        /// </summary>
        public int PId { get; set; }
        /// <summary>
        /// 工作表配置，按客户端所发原样保存
        /// </summary>
        public string? Content { get; set; }
    }
}
