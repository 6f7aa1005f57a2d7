namespace BusinessIntelligence.Entity
{
    /// <summary>
    /// 填报实例
    /// </summary>
    public class DrtemplateDataEntity : BaseEntity
    {
        /// <summary>
        /// 所属模板
        /// </summary>
        public int PId { get; set; }
        public string? FullName { get; set; }
    }
}
