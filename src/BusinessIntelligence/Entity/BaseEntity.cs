/*
 * Shared base of the stored entities apart from the data source record, which carries its own Id;
 * the nullable dates and user columns stay null unless a caller or service sets them.
 */
namespace BusinessIntelligence.Entity
{
    /// <summary>
    /// 主键及创建、修改信息，由各服务填写并作筛选
    /// </summary>
    public abstract class BaseEntity
    {
        public int Id { get; set; }
        public DateTime? CreateDate { get; set; }
        public DateTime? ModifyDate { get; set; }
        public string? CreateUserId { get; set; }
        public string? CreateUserName { get; set; }
        public string? ModifyUserId { get; set; }
        public string? ModifyUserName { get; set; }
    }
}
