namespace BusinessIntelligence.Models
{
    /// <summary>
    /// Form data for one database connection, used when saving and listing data sources.
    /// </summary>
    public class ConnConfigModel
    {/// <summary>
     /// 数据源
     /// </summary>
        public string? DataSource { get; set; }
        /// <summary>
        /// 数据库名称
        /// </summary>
        public string? InitialCatalog { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string? UserID { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        public string? Password { get; set; }
        /// <summary>
        /// Full connection string. When it is not empty, the save parses it and ignores the four
        /// separate fields above.
        /// </summary>
        public string? ConnectionStrings { get; set; }
        /// <summary>
        /// 连接名称
        /// </summary>
        public string? Name { get; set; }
        /// <summary>
        /// 主键
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 数据库类别
        /// </summary>
        public DBTypeEnum BType { get; set; }
    }
}
