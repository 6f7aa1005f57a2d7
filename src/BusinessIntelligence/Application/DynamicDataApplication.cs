/*
 * Gathers the data view operations in one class: master views with their SQL, the field rows that
 * describe a view's columns, relations between views, and data source connection settings. Most
 * methods hand off to one of the four services. MasterSaveForm saves a view and then its fields,
 * and MasterViewField runs a view's SQL on the chosen source to read the names of its result
 * columns.
 */
using BusinessIntelligence.Common;
using BusinessIntelligence.DynamicDataSource;
using BusinessIntelligence.Entity;
using BusinessIntelligence.MasterDataSource;
using BusinessIntelligence.Models;
using BusinessIntelligence.Service.MasterDataSource.Models;
using BusinessIntelligence.SubDataSource;
using Jalrano;
using Jalrano.Models;
using Microsoft.EntityFrameworkCore;
using System.Data;

namespace BusinessIntelligence.Application
{
    /// <summary>
    /// 数据视图：主数据、视图字段、子数据关系及数据源配置
    /// </summary>
    public class DynamicDataApplication : IService
    {
        private readonly MasterDataSourceService masterService;
        private readonly DynamicDataSourceService fieldService;
        private readonly SubDataSourceService subService;
        private readonly DataSource.IDataConfigureService dataConfigureService;

        public DynamicDataApplication(MasterDataSourceService masterService,
            DynamicDataSourceService fieldService,
            SubDataSourceService subService,
            DataSource.IDataConfigureService dataConfigureService)
        {
            this.masterService = masterService;
            this.fieldService = fieldService;
            this.subService = subService;
            this.dataConfigureService = dataConfigureService;
        }

        #region 主数据
        public async Task<MasterDataViewEntity> MasterEntity(int id) => await masterService.GetEntity(id);

        /// <summary>
        /// Loads every view at once, with no paging or filter; MasterPaginaList serves the paged
        /// reads.
        /// </summary>
        public async Task<List<MasterDataViewEntity>> MasterList() => await masterService.Find().ToListAsync();

        public async Task<QueryResult> MasterPaginaList(Pagination pagination) => await masterService.GetPaginaList(pagination);

        public async Task<int> MasterRemove(int id) => await masterService.Remove(id);

        /// <summary>
        /// 保存视图，再保存其字段；新视图的 Id 在插入后才有，故字段的 PId 在此填写
        /// </summary>
        public async Task MasterSaveForm(MasterDataRecord record)
        {
            var entity = record.ToEntity();
            await masterService.SaveForm(entity);
            var fields = record.ToFieldList();
            // A record with no field list saves the view alone, and the view's existing field rows
            // are not touched.
            if (fields == null)
                return;
            // Every field is bound to this view, overwriting any PId the client sent with the
            // field rows.
            fields.ForEach(f => f.PId = entity.Id);
            await fieldService.SaveForm(fields);
        }

        /// <summary>
        /// SQL 在数据源上返回的列名
        /// </summary>
        public async Task<List<string>> MasterViewField(DataTableModel model)
        {
            var conn = await dataConfigureService.GetEntity(model.DsId);
            var table = await new DapperHandle(conn!).ExecuteQueryToDataTableField(model.SSource!);
            // Names follow the order of the result's columns, and an alias replaces the source
            // name, so SELECT region, amount AS total FROM sales gives region and total.
            return table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
        }

        /// <summary>
        /// Ascending SortCode: fields saved with sort codes 2 and 1 come back with the 1 first, as
        /// the tests check.
        /// </summary>
        public async Task<List<DataViewFieldEntity>> MasterFieldList(int id)
            => await fieldService.Find().Where(t => t.PId == id).OrderBy(t => t.SortCode).ToListAsync();

        public async Task<int> MasterFieldRemove(int id) => await fieldService.Remove(id);
        #endregion

        #region 子数据
        public async Task<DataViewRelatEntity> SubEntity(int id) => await subService.GetEntity(id);

        /// <summary>
        /// Looks a relation up by both ends, and direction matters: the pair (41, 42) does not find
        /// a row saved as (42, 41); no match gives null.
        /// </summary>
        public async Task<DataViewRelatEntity?> SubEntity(int pid, int joinid)
            => await subService.Find().FirstOrDefaultAsync(t => t.PId == pid && t.JoinId == joinid);

        /// <summary>
        /// Every relation of every view, unfiltered and unpaged.
        /// </summary>
        public async Task<List<DataViewRelatEntity>> SubList() => await subService.Find().ToListAsync();

        public async Task<int> SubSaveForm(DataViewRelatEntity entity) => await subService.SaveForm(entity);

        public async Task<int> SubRemove(int id) => await subService.Remove(id);
        #endregion

        #region 数据源配置
        public async Task<ConnConfigModel?> DataConfigureEntity(int id) => await dataConfigureService.GetEntity(id);

        public async Task<List<ConnConfigModel>> DataConfigureList() => await dataConfigureService.DataConfigureList();

        public async Task<int> DataConfigureSaveForm(ConnConfigModel model) => await dataConfigureService.SaveForm(model);

        public async Task<int> DataConfigureRemove(int id) => await dataConfigureService.Remove(id);
        #endregion
    }
}
