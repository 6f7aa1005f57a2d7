namespace BusinessIntelligence.Models
{
    /// <summary>
    /// 数据库连接类型枚举
    /// </summary>
    public enum DBTypeEnum
    {
        /// <summary>
        /// MSSQL
        /// </summary>
        SQLSERVER=0,
        /// <summary>
        /// MYSQL
        /// </summary>
        MYSQL=1
    }
}
