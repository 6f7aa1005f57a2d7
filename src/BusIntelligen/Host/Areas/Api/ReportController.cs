/*
 * Serves filled report data through ReportApplication, keyed by id. The GET and POST actions share
 * the "{id}" route and are told apart by HTTP method. GET returns ReportData without paging, while
 * POST passes an optional TablePagination to ReportDataQuery. A third POST under "masterData/{id}"
 * sends the same pair of arguments to MasterData.
 */
using BusinessIntelligence.Api;
using BusinessIntelligence.Application;
using Jalrano;
using Microsoft.AspNetCore.Mvc;

namespace BusIntelligen.Host.Areas.Api
{
    /// <summary> 填报管理 </summary>
    public class ReportController : BaseBIController
    {
        private readonly ReportApplication reportApp;

        public ReportController(ReportApplication reportApp)
        {
            this.reportApp = reportApp;
        }

        #region 填报数据表
        /// <summary>
        /// 获填报数据
        /// </summary>
        /// <param name="id">id</param>
        /// <returns></returns>
        [HttpGet("{id}")]
        public async Task<ResultValue> Get(int id)
        {
            ResultValue result = ResultValue.Current;
            result.Data =await reportApp.ReportData(id);
            return result;
        }

        /// <summary>
        /// 获填报数据
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="pagination">分页条件</param>
        /// <returns></returns>
        [HttpPost("{id}")]
        public async Task<ResultValue> Post(int id,BusinessIntelligence.Application.Models.TablePagination pagination= null)
        {
            // The pagination defaults to null when omitted, and that null is passed on unchanged
            // for ReportDataQuery to handle.
            ResultValue result = ResultValue.Current;
            result.Data = await reportApp.ReportDataQuery(id,pagination);
            return result;
        }


        /// <summary>
        /// 主数据填报数据
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="pagination">分页条件</param>
        /// <returns></returns>
        [HttpPost("masterData/{id}")]
        public async Task<ResultValue> MasterDataPost(int id, BusinessIntelligence.Application.Models.TablePagination pagination = null)
        {
            ResultValue result = ResultValue.Current;
            result.Data = await reportApp.MasterData(id, pagination);
            return result;
        }
        #endregion
    }
}
