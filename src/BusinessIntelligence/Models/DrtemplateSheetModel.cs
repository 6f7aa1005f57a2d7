namespace BusinessIntelligence.Models
{
    /// <summary>
    /// 填报子工作表配置
    /// </summary>
    public class DrtemplateSheetModel
    {
        public int Id { get; set; }
        /// <summary>
        /// 所属模板
        /// </summary>
        public int PId { get; set; }
        /// <summary>
        /// 工作表配置
        /// </summary>
        public string? Content { get; set; }
    }
}
