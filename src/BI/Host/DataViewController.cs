/*
 * Exposes HTTP endpoints for master data views, their sub-data relations and data source
 * configurations, each handing its route arguments to the shared DynamicDataApplication. Every
 * action takes a ResultValue from ResultValue.Current, puts any returned data into Data and
 * returns it. Only two actions add their own logic. Deleting a master view first asks the
 * per-request DrtemplateService whether any template still points at it. Saving a data source
 * configuration turns any failure into an error result. Elsewhere, exceptions from the application
 * layer leave the action unhandled.
 */
using BusinessIntelligence;
using BusinessIntelligence.Api;
using BusinessIntelligence.Application;
using BusinessIntelligence.Entity;
using BusinessIntelligence.SubDataSource;
using Jalrano;
using Jalrano.Models;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using BusinessIntelligence.Models;
using BusinessIntelligence.Drtemplate;

namespace BI.Host
{
    /// <summary>
    /// 模块基础类
    /// </summary>
    public class DataViewController : BaseBIController
    {
        /// <summary>
        /// Used only by the data source SaveForm action, to record the exception behind a failed
        /// save.
        /// </summary>
        private readonly ILogger<DataViewController> logger;
        /// <summary>
        /// Single application service behind all three regions (master, sub data and
        /// configuration), supplied by dependency injection.
        /// </summary>
        private readonly DynamicDataApplication app;

        public DataViewController(DynamicDataApplication app, ILogger<DataViewController> logger)
        {
            this.app = app;
            this.logger = logger;
        }
        #region 主数据

        /// <summary>
        ///主数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet("Master/{id}")]
        public async Task<ResultValue> GetMasterEntity(int id)
        {
            // Data is filled with whatever app.MasterEntity returns for the id, with no not-found
            // check at this level.
            ResultValue result = ResultValue.Current;
            result.Data = await app.MasterEntity(id);
            return result;
        }
        /// <summary>
        /// 删除主数据
        /// </summary>
        /// <returns></returns>
        [HttpDelete("Master/{id}")]
        public async Task<ResultValue> DeleteMasterEntity([FromServices]DrtemplateService drtemplateService,int id)
        {
            ResultValue result = ResultValue.Current;
            // An id of zero is rejected by throwing, so the caller gets an exception rather than
            // an error-coded ResultValue like the in-use case below.
            if (id == 0)
            {
                throw new Exception("参数不合法");
            }
            // If any template record has MainId equal to this id, the view is still in use. The
            // action returns an error code and message, and app.MasterRemove is never called. For
            // example, deleting view 7 while one template has MainId 7 leaves view 7 in place.
            if (drtemplateService.Find().Where(t => t.MainId == id).Any())
            {
                result.Msg = "被使用视图无法删除";
                result.Code = CodeStatus.errors;
                return result;
            }
            // Reached only when no template references the view; Data carries what MasterRemove
            // returns.
            result.Data = await app.MasterRemove(id);
            return result;
        }

        /// <summary>
        /// 主数据列表
        /// </summary>
        /// <returns></returns>
        [HttpGet("Master/List")]
        public async Task<ResultValue> GetMasterList()
        {
            ResultValue result = ResultValue.Current;
            result.Data = await app.MasterList();
            return result;
        }

        /// <summary>
        /// 分页列表
        /// </summary>
        /// <param name="pagination"></param>
        /// <returns></returns>
        [HttpPost("Master/PaginaList")]
        public async Task<ResultValue> MasterPaginaList(Pagination pagination)
        {
            ResultValue result = ResultValue.Current;
            result.Data = await app.MasterPaginaList(pagination);
            return result;
        }

        /// <summary>
        /// 保存表单
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        [HttpPost("Master/SaveForm")]
        public async Task<ResultValue> MasterSaveForm(BusinessIntelligence.Service.MasterDataSource.Models.MasterDataRecord record)
        {
            // Data is left unset, so a successful save answers with only the result's code and
            // message.
            ResultValue result = ResultValue.Current;
            await app.MasterSaveForm(record);
            return result;
        }

        /// <summary>
        /// 获取字段列
        /// </summary>
        /// <returns></returns>
        [HttpPost("Master/FieIdList")]
        public async Task<ResultValue> GetMasterViewField(DataTableModel model)
        {
            ResultValue result = ResultValue.Current;
            // The posted DataTableModel is passed through unchanged; the field list comes entirely
            // from app.MasterViewField.
            result.Data = await app.MasterViewField(model);
            return result;
        }

        /// <summary>
        /// 获取主数据字段列表
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet("DataViewField/{id}")]
        public async Task<ResultValue> GetMasterFieldList(int id)
        {
            ResultValue result = ResultValue.Current;
            result.Data = await app.MasterFieldList(id);
            return result;
        }

        /// <summary>
        /// 主数据字段删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpDelete("MasterFieIdRemove/{id}")]
        public async Task<ResultValue> MasterFieldRemove(int id)
        {
            ResultValue result = ResultValue.Current;
            // The return value of MasterFieldRemove is not placed in Data, unlike MasterRemove
            // above.
            await app.MasterFieldRemove(id);
            return result;
        }
        #endregion

        #region 从数据

        /// <summary>
        ///子数据数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet("SubData/{id}")]
        public async Task<ResultValue> GetSubDataEntity(int id)
        {
            ResultValue result = ResultValue.Current;
            // One-argument lookup by relation id; the two-argument overload used at SubEntity(Pid,
            // Joinid) resolves a relation from a pair of ids instead.
            result.Data = await app.SubEntity(id);
            return result;
        }

        /// <summary>
        /// 子数据列表
        /// </summary>
        /// <returns></returns>
        [HttpGet("SubData/List")]
        public async Task<ResultValue> SubDataList()
        {
            ResultValue result = ResultValue.Current;
            result.Data = await app.SubList();
            return result;
        }
        /// <summary>
        /// 子数据保存
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        [HttpPost("SubData/SaveForm")]
        public async Task<ResultValue> SubDataSaveForm(DataViewRelatEntity entity)
        {
            ResultValue result = ResultValue.Current;
            // Whether the entity is inserted or updated is decided by the application layer;
            // nothing is returned in Data.
            await app.SubSaveForm(entity);
            return result;
        }

        /// <summary>
        /// 获取子表关系
        /// </summary>
        /// <param name="Pid"></param>
        /// <param name="Joinid"></param>
        /// <returns></returns>
        [HttpGet("SubData/{Pid}/{Joinid}")]
        public async Task<ResultValue> SubEntity(int Pid, int Joinid)
        {
            ResultValue result = ResultValue.Current;
            // Both route segments are forwarded in order, Pid first and then Joinid, to the
            // two-parameter SubEntity overload.
            result.Data = await app.SubEntity(Pid, Joinid);
            return result;
        }

        /// <summary>
        /// 子数据删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpDelete("SubData/{id}")]
        public async Task<ResultValue> SubRemove(int id)
        {
            ResultValue result = ResultValue.Current;
            await app.SubRemove(id);
            return result;
        }
        #endregion

        #region 数据源配置
        /// <summary>
        ///数据源数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet("Configure/{id}")]
        public async Task<ResultValue> DataSourceEntity(int id)
        {
            ResultValue result = ResultValue.Current;
            result.Data = await app.DataConfigureEntity(id);
            return result;
        }

        /// <summary>
        /// 删除数据配置
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpDelete("Configure/{id}")]
        public async Task<ResultValue> DataSourceRemove(int id)
        {
            ResultValue result = ResultValue.Current;
            // No in-use check is made before removal, unlike master deletion.
            await app.DataConfigureRemove(id);
            return result;
        }

        /// <summary>
        /// 保存数据源
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost("Configure/SaveForm")]
        public async Task<ResultValue> SaveForm(ConnConfigModel model)
        {
            ResultValue result = ResultValue.Current;
            try
            {
                // Any exception thrown while saving the configuration is caught below, whatever
                // its cause.
                await app.DataConfigureSaveForm(model);
            }
            catch (Exception ex)
            {
                // The full exception is logged, while the caller receives only a fixed
                // connection-failure message and the error code.
                logger.LogError(ex,ex.Message);
                result.Code = CodeStatus.errors;
                result.Msg = "数据库连接失败";
            }
            return result;
        }

        /// <summary>
        /// 数据配置列表
        /// </summary>
        /// <returns></returns>
        [HttpGet("Configure/List")]
        public async Task<ResultValue> DataSourceList()
        {
            ResultValue result = ResultValue.Current;
            result.Data = await app.DataConfigureList();
            return result;
        }
        #endregion
    }
}
