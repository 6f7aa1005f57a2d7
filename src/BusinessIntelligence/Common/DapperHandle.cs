/*
 * Runs caller-supplied SQL text through Dapper, wrapping it in outer queries that cap rows, page
 * or count results in the dialect of the configured database. Each public method opens its own
 * connection from the stored configuration and disposes it when the method returns, so calls share
 * no state beyond that configuration.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using MySqlConnector;
using System.Data;
using System.Text;
using BusinessIntelligence.Models;

namespace BusinessIntelligence.Common
{
    public class DapperHandle
    {

        private ConnConfigModel connConfig;

        public DapperHandle(ConnConfigModel connConfig)
        {
            this.connConfig = connConfig;
        }


        private IDbConnection GetConnection()
        {
            // Only SQLSERVER yields a SQL Server connection; any other BType value falls through
            // to MySQL.
            return connConfig.BType == DBTypeEnum.SQLSERVER ? new SqlConnection(connConfig.ConnectionStrings) : new MySqlConnection(connConfig.ConnectionStrings);
        }

        public async Task<DataTable> ExecuteQueryToDataTableField(string sql)
        {

            // Wrapping the query as a derived table returns at most one row, so the resulting
            // DataTable carries the columns with minimal data; MySQL takes LIMIT, otherwise TOP is
            // used.
            if (connConfig.BType == DBTypeEnum.MYSQL)
            {
                sql = @"SELECT   * FROM (" + sql + ") t0 LIMIT 1";

                return await ExecuteQueryToDataTable(sql);
            }

            sql = @"SELECT TOP 1  * FROM (" + sql + ") t0";

            return await ExecuteQueryToDataTable(sql);

        }

        /// <summary>
        /// 根据Sql查询
        /// </summary>
        /// <param name="sql">sql语句</param>
        public async Task<IEnumerable<dynamic>> Query(string sql)
        {
            using var connection = GetConnection();
            return await connection.QueryAsync<dynamic>(sql);
        }


        public async Task<IEnumerable<dynamic>> QueryPageList(string sql, string orderBy, int pageIndex, int pageSize)
        {
            using var connection = GetConnection();
            // For example, pageIndex 3 with pageSize 10 gives begin 21 and end 30; a pageIndex of
            // 0 or less keeps begin 1 and Math.Max makes the end pageSize.
            int begin = 1;
            if (pageIndex > 0)
            {
                begin = (pageIndex - 1) * pageSize + 1;
            }
            var pageSql = new StringBuilder();
            // The inner query and orderBy are spliced in as text; ROW_NUMBER numbers rows from 1
            // in orderBy order, and the bounds are inclusive.
            pageSql.AppendFormat(@"SELECT *
                        FROM(SELECT *,ROW_NUMBER() OVER(ORDER BY {1}) AS RowNum
                             FROM  ({0}) AS Temp) AS Result
                        WHERE  RowNum >= {2} AND RowNum <= {3}
                        ORDER BY {1}", sql, orderBy, begin, (Math.Max(pageIndex, 1) * pageSize));
            return await connection.QueryAsync<dynamic>(pageSql.ToString());
        }

        public async Task<int> TotalCount(string sql)
        {
            using var connection = GetConnection();
            var totalSql = new StringBuilder();
            // Counts the rows the wrapped query would return.
            totalSql.AppendFormat(@"SELECT COUNT(1) FROM ({0}) AS Result", sql);
            return await connection.ExecuteScalarAsync<int>(totalSql.ToString());
        }

        public async Task<IEnumerable<dynamic>> DefaultCount(string sql)
        {
            using var connection = GetConnection();
            var totalSql = new StringBuilder();
            // Returns up to the first 100 rows rather than a count, again picking LIMIT or TOP by
            // database type.
            totalSql.AppendFormat(connConfig.BType == DBTypeEnum.MYSQL ? @"SELECT * FROM ({0}) t0 LIMIT 100" : @"SELECT TOP 100 *  FROM ({0}) t0", sql);
            return await connection.QueryAsync<dynamic>(totalSql.ToString());
        }


        public async Task<DataTable> ExecuteQueryToDataTable(string sql)
        {
            var dt = new DataTable("Table");
            using var connection = GetConnection();
            var reader = await connection.ExecuteReaderAsync(sql);
            // Load consumes the whole reader into the table before the connection is disposed.
            dt.Load(reader);
            return dt;
        }

    }
}
