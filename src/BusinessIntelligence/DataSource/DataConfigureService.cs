/*
 * Stores and checks database connection settings: it lists them, reads one by key or simply the
 * first row, deletes by key, and saves new or edited settings. SaveForm builds a SQL Server or
 * MySQL connection string from a ConnConfigModel, opens a connection to prove it works, and only
 * then adds or updates the row. GetConnectionString reads through the keyless GetEntity, so it
 * depends on which row that query returns first.
 */
using BusinessIntelligence.Entity;
using BusinessIntelligence.Models;
using Jalrano;
using Jalrano.Models;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using MySqlConnector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BusinessIntelligence.DataSource
{
    public class DataConfigureService : BaseEntityService<DataConfigureEntity>, IDataConfigureService
    {
        private readonly ILogger<DataConfigureService> logger;
        public DataConfigureService(ILogger<DataConfigureService> logger, BusDbContext context) : base(context)
        {
            this.logger = logger;
        }

        /// <summary>
        /// 数据源列表
        /// </summary>
        public async Task<List<ConnConfigModel>> DataConfigureList()
        {
            return await Find().Select(s => s.ToModel()).ToListAsync();
        }

        public async Task<string?> GetConnectionString()
        {
            // With several rows saved, the string comes from whichever row the unordered keyless
            // query returns first; an empty table gives null.
            var entity = await GetEntity();
            return entity?.ConnectionStrings;
        }
        public async Task<ConnConfigModel?> GetEntity(int id)
        {
            // The row is read without tracking because only a converted model leaves the method;
            // an unknown id yields null.
            var entity = await Find().AsNoTracking().FirstOrDefaultAsync(t => t.Id == id);
            if (entity == null)
            {
                return null;
            }
            return entity.ToModel();
        }
        public async Task<ConnConfigModel?> GetEntity()
        {
            var entity = await Find().AsNoTracking().FirstOrDefaultAsync();

            return entity?.ToModel();
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">主键</param>
        public async Task<int> Remove(int id)
        {
            var entity = await Find().AsNoTracking().FirstOrDefaultAsync(t => t.Id == id);
            return await RemoveAsync(entity);
        }

        /// <summary>
        /// 保存表单（新增、修改）
        /// </summary>
        /// <param name="model">实体对象</param>
        public async Task<int> SaveForm(ConnConfigModel model)
        {
            // A fresh entity is built for both insert and update, so only the fields assigned
            // below reach the save.
            DataConfigureEntity entity = new DataConfigureEntity();
            entity.Name = model.Name;
            if (model.BType == DBTypeEnum.SQLSERVER)
            {
                SqlConnectionStringBuilder builder;
                // A full connection string takes priority; the separate DataSource,
                // InitialCatalog, UserID and Password fields are used only when it is null or
                // empty.
                if (!string.IsNullOrEmpty(model.ConnectionStrings))
                {
                    builder = new SqlConnectionStringBuilder(model.ConnectionStrings);
                }
                else
                {
                    builder = new SqlConnectionStringBuilder()
                    {
                        DataSource = model.DataSource,
                        InitialCatalog = model.InitialCatalog,
                        UserID = model.UserID,
                        Password = model.Password,
                    };
                }
                // The 5-second command timeout is written into the builder and so becomes part of
                // the stored connection string.
                builder.CommandTimeout = 5;
                using SqlConnection conn = new SqlConnection(builder.ToString());
                // Opening checks that the settings reach a server; if Open throws, the method
                // exits before anything is saved.
                conn.Open();
                // Parts are read back from the builder, so a pasted string also fills the separate
                // fields: Data Source=db1;Initial Catalog=sales gives DataSource db1 and
                // InitialCatalog sales.
                entity.ConnectionStrings = builder.ToString();
                entity.DataSource = builder.DataSource;
                entity.InitialCatalog = builder.InitialCatalog;
                entity.Password = builder.Password;
                entity.UserID = builder.UserID;
            }
            else if (model.BType == DBTypeEnum.MYSQL)
            {
                // Same flow as the SQL Server branch with MySqlConnector keywords; Server and
                // Database map onto DataSource and InitialCatalog.
                MySqlConnectionStringBuilder builder;
                if (!string.IsNullOrEmpty(model.ConnectionStrings))
                {
                    builder = new MySqlConnectionStringBuilder(model.ConnectionStrings);
                }
                else
                {
                    builder = new MySqlConnectionStringBuilder()
                    {
                        Server = model.DataSource,
                        Database = model.InitialCatalog,
                        UserID = model.UserID,
                        Password = model.Password,
                    };
                }
                builder.DefaultCommandTimeout = 5;
                using MySqlConnection conn = new MySqlConnection(builder.ToString());
                conn.Open();
                entity.ConnectionStrings = builder.ToString();
                entity.DataSource = builder.Server;
                entity.InitialCatalog = builder.Database;
                entity.Password = builder.Password;
                entity.UserID = builder.UserID;

            }
            else
            {
                throw new Exception("未定义数据库类型");
            }
            // The type is stored by enum member name, so DBTypeEnum.MYSQL becomes "MYSQL".
            entity.BType = Enum.GetName(typeof(DBTypeEnum), model.BType);
            // Id 0 inserts a new row; any other value updates the row with that key.
            if (model.Id == 0)
            {
                return await AddAsync(entity);
            }
            else
            {
                entity.Id = model.Id;
                return await UpdateAsync(entity);
            }

        }

    }
}
