/*
 * Stores a master data view: its name, the SQL run on the data source DsId, and the settings its
 * reports are built from.
 */
namespace BusinessIntelligence.Entity
{
    /// <summary>
    /// 主数据视图
    /// </summary>
    public class MasterDataViewEntity : BaseEntity
    {
        public string? Name { get; set; }
        /// <summary>
        /// 视图SQL
        /// </summary>
        public string? SSource { get; set; }
        public string? Field { get; set; }
        public string? StatisticType { get; set; }
        public string? DsName { get; set; }
        /// <summary>
        /// 数据源
        /// </summary>
        public int DsId { get; set; }
        public int Number { get; set; }
    }
}
