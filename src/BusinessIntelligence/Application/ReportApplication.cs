/*
 * Builds and runs T-SQL queries for report templates and master data views, then shapes the rows
 * into a ReportModel. ReportDataQuery loads a template and its fields. For query templates it
 * fills in a default sort, has GetSQLMerge compose the paged statement and counts the filtered
 * source separately. It runs both through DapperHandle and appends a totals row via
 * SumDynamicObject. QueryParamsToSql turns a JSON filter object into a WHERE clause shared by the
 * data query, the count query and MasterData.
 */
using Jalrano;
using Jalrano.Json;
using BusinessIntelligence.Entity;
using Microsoft.EntityFrameworkCore;
using System.Text.Json;
using System.Text;
using System.Text.RegularExpressions;

namespace BusinessIntelligence.Application
{
    public class ReportApplication : IService
    {
        /// <summary>
        /// Matches one or more word characters, dots or square brackets, such as "t.[Name]"; filter
        /// keys that fail it are skipped.
        /// </summary>
        private static readonly Regex SafeIdentifier = new Regex(@"^[\w\.\[\]]+$");
        /// <summary>
        /// Matches a comma-separated list of such identifiers, each optionally followed by asc or
        /// desc in any case, such as "Id desc, Name"; only a matching Sidx turns on row-number
        /// paging.
        /// </summary>
        private static readonly Regex SafeSort = new Regex(@"^[\w\.\[\]]+(\s+(asc|desc))?(\s*,\s*[\w\.\[\]]+(\s+(asc|desc))?)*$", RegexOptions.IgnoreCase);

        private readonly DynamicDataApplication dyDataApp;
        private readonly DrtemplateApplication drtemplateApp;
        private readonly BusinessIntelligence.MasterDataSource.MasterDataSourceService masterService;
        private readonly BusinessIntelligence.DynamicDataSource.DynamicDataSourceService dynamicDataSourceService;

        public ReportApplication(DynamicDataApplication dyDataApp,
                DrtemplateApplication drtemplateApp,
                 BusinessIntelligence.MasterDataSource.MasterDataSourceService masterService,
                BusinessIntelligence.DynamicDataSource.DynamicDataSourceService dynamicDataSourceService
            )
        {
            this.dyDataApp = dyDataApp;
            this.drtemplateApp = drtemplateApp;
            this.masterService = masterService;
            this.dynamicDataSourceService = dynamicDataSourceService;
        }
        /// <summary>
        /// Fetches the first page with up to 100 rows, the same cap GetSQLMerge uses when no sort
        /// is available.
        /// </summary>
        public async Task<BusinessIntelligence.Models.ReportModel> ReportData(int id)
        {
            var page = new Models.TablePagination() { Page = 1, Rows = 100 };
            return await ReportDataQuery(id, page);
        }

        /// <summary>
        /// Composes a three-level query: the filtered source as t0, a select adding RowNum or TOP
        /// 100, and an outer select whose WHERE applies the page range.
        /// </summary>
        string GetSQLMerge(List<FieldEntity> fieldList, MasterDataViewEntity master, Models.TablePagination pagination)
        {

            var listFields = new List<string>();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select ");
            bool useRowNumber = false;
            var sqlWhere = new StringBuilder();
            sqlWhere.Append(" WHERE 1=1 ");
            if(pagination!=null)
            {
                if(!string.IsNullOrEmpty(pagination.Sidx) && SafeSort.IsMatch(pagination.Sidx))
                {
                    useRowNumber = true;
                    // Example: Page 3 with Rows 10 keeps RowNum 21 to 30. The range has to sit in
                    // the outer query because a column alias cannot be filtered in the select that
                    // defines it.
                    sqlWhere.Append($" AND (RowNum > {(pagination.Page - 1) * pagination.Rows} AND RowNum <= {pagination.Page * pagination.Rows})");
                }
                else{
                    useRowNumber = false;
                }
                
            }
         
            if (useRowNumber)
            {
                sb.AppendLine($"ROW_NUMBER() OVER(ORDER BY t0.{pagination.Sidx}) AS RowNum, ");
            }
            else
            {
                // Without a matching sort there is no RowNum column, so the outer WHERE is only
                // 1=1 and at most 100 rows come back.
                sb.AppendLine($" TOP 100");
            }


            if (listFields.Count > 0)
            {
                sb.AppendLine(string.Join(",", listFields));

            }
            else
            {
                sb.AppendLine($" * ");
            }
            sb.AppendLine("FROM ");
            var sql_master = master.SSource;
            var whereparams = "";
            if(pagination!=null)
            {
                 // Null or empty ConditionJson yields an empty string, leaving the source
                 // unfiltered.
                 whereparams = QueryParamsToSql(pagination.ConditionJson);
            }
            sql_master = $" SELECT * FROM ({sql_master}) t {whereparams}";
            // A source containing a space after its first character, such as "select * from
            // Orders", is treated as a query and nested in parentheses. A bare name such as
            // "Orders" goes straight after FROM, because a parenthesized table name is not a valid
            // derived table.
            if (master.SSource.IndexOf(" ") > 0)
            {
                sb.AppendLine($"({sql_master}) t0");
            }
            else
            {
                sb.AppendLine($"(SELECT * FROM {master.SSource} t {whereparams}) t0");
            }
            return $" SELECT * FROM ({sb}) t {sqlWhere}";
        }
        /// <summary>
        /// Builds a TOP 100 select over the same source with the same space rule, but with no
        /// filter or paging.
        /// </summary>
        string GetSQLHeader(List<FieldEntity> fieldList, MasterDataViewEntity master)
        {
            var listFields = new List<string>();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select ");
            if (listFields.Count > 0)
            {
                sb.AppendLine(string.Join(",", listFields));

            }
            else
            {
                sb.AppendLine(" TOP 100 * ");
            }
            sb.AppendLine("FROM ");
            if (master.SSource.IndexOf(" ") > 0)
            {
                sb.AppendLine($"({master.SSource}) t0");
            }
            else
            {
                sb.AppendLine($"{master.SSource} t0");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Looks up the connection settings for dsId and runs the given SQL through a new
        /// DapperHandle.
        /// </summary>
        async Task<IEnumerable<object>> ToDbGetDataList(int dsId, string sql, string orderBy, int pageIndex, int pageSize)
        {
            var config = await dyDataApp.DataConfigureEntity(dsId);
            var db = new Common.DapperHandle(config);
            return await db.Query(sql);

        }


        /// <summary>
        /// Type 0 templates are queried for data. Any other type returns only print data and, when
        /// a slave template exists, its join names and columns.
        /// </summary>
        public async Task<BusinessIntelligence.Models.ReportModel> ReportDataQuery(int id, Models.TablePagination pagination)
        {
            var reportModels = new BusinessIntelligence.Models.ReportModel();
            var drtemplateEntity = await drtemplateApp.GetEntity(id);
            if (drtemplateEntity == null)
            {
                throw new Exception($"{id} not found enity");
            }
            var fieldList = await drtemplateApp.FieldList(id);
            if (drtemplateEntity.Type == 0)
            {

                if ((drtemplateEntity.MainId ?? 0) == 0)
                {
                    throw new Exception($"{id}  enity dataview is 0");
                }
                var master = await dyDataApp.MasterEntity(drtemplateEntity.MainId.Value);
                if(pagination!=null)
                {
                     if(string.IsNullOrEmpty(pagination.Sidx))
                    {
                        // A missing sort falls back to the template default, which also changes
                        // the caller's pagination object. If the default is empty or fails
                        // SafeSort, the query uses TOP 100 instead.
                        pagination.Sidx=drtemplateEntity.DefaultSort;
                    }

                }
               
                var sql = GetSQLMerge(fieldList, master, pagination);
                var conn = await dyDataApp.DataConfigureEntity(master.DsId);

                var db = new Common.DapperHandle(conn);
                var countSource = master.SSource.IndexOf(" ") > 0 ? $"({master.SSource})" : master.SSource;
                // Counts rows of the filtered source without paging, so TotalCount reflects all
                // matches, not just this page; null pagination yields no filter here.
                int totalCount = await db.TotalCount($"SELECT * FROM {countSource} t {QueryParamsToSql(pagination?.ConditionJson)}");
                var dataList = await db.Query(sql);

                reportModels.TotalCount = totalCount;
              var slaveReportEntity = await drtemplateApp.SlaveEntity(drtemplateEntity.Id);
                // The totals row is added after counting, so DataList can hold one more entry than
                // the page rows.
                reportModels.DataList = SumDynamicObject(dataList.ToList(), fieldList);
                
                if (slaveReportEntity != null)
                {        
                    reportModels.SlaveId = slaveReportEntity.Id;
                    reportModels.MainOnIdName = slaveReportEntity.MainOnIdName;
                    reportModels.SlaveOnIdName = slaveReportEntity.SlaveOnIdName;
                    
                }
                 reportModels.PrintData = drtemplateEntity.PrintData;
                if (fieldList.Count > 0)
                {
                    // Columns are labelled with Displays, falling back to the raw field name when
                    // it is empty.
                    reportModels.TableColumn = fieldList.Select(s => new { label = string.IsNullOrEmpty(s.Displays) ? s.DataTableField : s.Displays, prop = s.DataTableField, filter = s.Filter });
                }

            }
            else
            {
                reportModels.PrintData = drtemplateEntity.PrintData;
                var slaveReportEntity = await drtemplateApp.SlaveEntity(drtemplateEntity.Id);
                if (slaveReportEntity != null)
                {
                  
                    reportModels.SlaveId = slaveReportEntity.Id;
                    reportModels.MainOnIdName = slaveReportEntity.MainOnIdName;
                    reportModels.SlaveOnIdName = slaveReportEntity.SlaveOnIdName;
                    if (fieldList.Count > 0)
                    {
                        reportModels.TableColumn = fieldList.Select(s => new { label = string.IsNullOrEmpty(s.Displays) ? s.DataTableField : s.Displays, prop = s.DataTableField, filter = s.Filter });
                    }

                }
            }

            return reportModels;

        }
        /// <summary>
        /// Appends one summary row holding a total for each field flagged SumFlag 1. Totals cover
        /// only the rows in this list, so with paging they are per page. With no flagged fields the
        /// list is returned unchanged.
        /// </summary>
        List<object> SumDynamicObject(List<object> dataList, List<FieldEntity> fieldList)
        {
            var sumColumns = fieldList.Where(s => s.SumFlag == 1).ToList();
            var newobj = new System.Dynamic.ExpandoObject();
            IDictionary<string, object?> dyn = newobj;
            if (sumColumns.Count == 0)
                return dataList;
            foreach (var col in sumColumns)
            {
                var colname = col.DataTableField;
                // Rows lacking the column or holding null are skipped; a non-numeric value makes
                // Convert.ToDecimal throw.
                decimal sumcol = dataList.Where(x => ((IDictionary<string, object>)x).ContainsKey(colname))
                .Where(x => ((IDictionary<string, object>)x)[colname] != null)
                .Sum(x => Convert.ToDecimal(((IDictionary<string, object>)x)[colname]));
                if (string.IsNullOrEmpty(col.SumFormat))
                {
                    dyn[col.DataTableField] = sumcol;
                }
                else
                {
                    // SumFormat is a .NET decimal format string; "N2" turns 1234.5 into "1,234.50"
                    // under an English culture.
                    dyn[col.DataTableField] = sumcol.ToString(col.SumFormat);
                }
            }
            dataList.Add(newobj);
            return dataList;
        }


         /// <summary>
         /// Example: {"Name":"O'Neil","Age":3} gives " WHERE 1=1 AND Name = 'O''Neil'". The number
         /// is ignored because only non-empty string values become equality tests, and quotes are
         /// doubled.
         /// </summary>
         string? QueryParamsToSql(string? conditionJson)
        {

            if (string.IsNullOrEmpty(conditionJson))
                return "";
            var queryParams = conditionJson.ToObject<Dictionary<string, object>>();
            StringBuilder sb = new StringBuilder();
            if(queryParams==null)
            {
                return "";
            }
            // An empty object adds no WHERE at all, while an object whose keys are all skipped
            // still leaves " WHERE 1=1 ".
            if (queryParams.Count > 0)
                sb.AppendLine(" WHERE 1=1 ");
            foreach (var param in queryParams)
            {
                var key = param.Key;
                var value = param.Value;

                if (!SafeIdentifier.IsMatch(key))
                    continue;

                if (value is JsonElement element)
                {
                    if (element.ValueKind == JsonValueKind.String && !string.IsNullOrEmpty(value.ToString()))
                    {
                        sb.AppendLine($" AND {key} = '{value.ToString()!.Replace("'", "''")}'");
                    }
                }
            }

            return sb.ToString();
        }
        /// <summary>
        /// Returns an empty model with zero count when the view id is unknown. Unlike the report
        /// path, the source is always parenthesized as a subquery.
        /// </summary>
        public async Task<BusinessIntelligence.Models.ReportModel> MasterData(int id, Models.TablePagination pagination)
        {

            var reportModels = new BusinessIntelligence.Models.ReportModel();
            reportModels.TotalCount = 0;
            var masterEntity = await masterService.Find().AsNoTracking().Where(t => t.Id == id).FirstOrDefaultAsync();
            if (masterEntity == null)
                return reportModels;
            
            var conn = await dyDataApp.DataConfigureEntity(masterEntity.DsId);
            var db = new Common.DapperHandle(conn);
            var sql = $"SELECT * FROM ({masterEntity.SSource}) t {QueryParamsToSql(pagination?.ConditionJson)}";
            int totalCount = await db.TotalCount(sql);
            // As in the report, rows are paged when a sort column is given.
            var dataList = !string.IsNullOrEmpty(pagination?.Sidx) && SafeSort.IsMatch(pagination.Sidx)
                ? await db.QueryPageList(sql, pagination.Sidx, pagination.Page, pagination.Rows) : await db.Query(sql);

            reportModels.TotalCount = totalCount;
            reportModels.DataList = dataList;

            // Columns come from the dynamic data source rows whose PId is this view's id, labelled
            // with Displays or the field name.
            reportModels.TableColumn = await dynamicDataSourceService.
            Find().AsNoTracking().Where(t => t.PId == id).
            Select(s => new { label = string.IsNullOrEmpty(s.Displays) ? s.DataTableField : s.Displays, prop = s.DataTableField }).ToListAsync();
            return reportModels;

        }
    }


}
