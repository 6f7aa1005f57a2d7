/*
 * Stores one data source's connection details as plain text columns, the database type kept as its
 * enum name, and turns a row into the ConnConfigModel the services work with.
 */
using BusinessIntelligence.Models;

namespace BusinessIntelligence.Entity
{
    /// <summary>
    /// 数据源配置信息
    /// </summary>
    public class DataConfigureEntity
    {
        public int Id { get; set; }
        public string? Name { get; set; }
        public string? ConnectionStrings { get; set; }
        public string? DataSource { get; set; }
        public string? InitialCatalog { get; set; }
        public string? UserID { get; set; }
        public string? Password { get; set; }
        /// <summary>
        /// 数据库类别，DBTypeEnum 的名称
        /// </summary>
        public string? BType { get; set; }

        /// <summary>
        /// Enum.Parse throws on a null BType or on text that is not a DBTypeEnum member, so such a
        /// row can't become a model; a stored MYSQL comes out as the value the API returns as 1, as
        /// the tests check.
        /// </summary>
        public ConnConfigModel ToModel()
        {
            return new ConnConfigModel()
            {
                Id = this.Id,
                Name = this.Name,
                ConnectionStrings = this.ConnectionStrings,
                DataSource = this.DataSource,
                InitialCatalog = this.InitialCatalog,
                UserID = this.UserID,
                Password = this.Password,
                BType = Enum.Parse<DBTypeEnum>(this.BType!),
            };
        }
    }
}
