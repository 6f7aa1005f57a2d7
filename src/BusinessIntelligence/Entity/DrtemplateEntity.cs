/*
 * Stores a fill-in template's settings; a template can name a master data view through MainId and
 * a parent template through PId, and a template saved without a parent keeps PId 0. Its
 * sub-template is the one whose PId equals its Id.
 */
namespace BusinessIntelligence.Entity
{
    /// <summary>
    /// 填充模板主表配置
    /// </summary>
    public class DrtemplateEntity : BaseEntity
    {
        public string? TemplateName { get; set; }
        public string? TemplateType { get; set; }
        public string? StatisticType { get; set; }
        /// <summary>
        /// 主数据视图
        /// </summary>
        public int? MainId { get; set; }
        /// <summary>
        /// 0 读取主数据视图
        /// </summary>
        public int Type { get; set; }
        public string? DefaultSort { get; set; }
        public string? PrintData { get; set; }
        /// <summary>
        /// 上级模板
        /// </summary>
        public int PId { get; set; }
        public string? MainOnIdName { get; set; }
        public string? SlaveOnIdName { get; set; }
    }
}
