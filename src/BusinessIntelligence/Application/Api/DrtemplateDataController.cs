/*
 * Handles HTTP requests for DrtemplateData records under api/bi/DrtemplateData, passing each one
 * to the injected DrtemplateDataService to fetch, delete, save, page or list them. Each action
 * starts from ResultValue.Current, puts any returned data into Data, and sends that object back.
 */
using BusinessIntelligence.Api;
using BusinessIntelligence.DrtemplateData;
using BusinessIntelligence.Entity;
using Jalrano;
using Jalrano.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
namespace BusinessIntelligence.Application.Api
{
    /// <summary>
    /// 测试数据
    /// </summary>
   
    public class DrtemplateDataController : BaseBIController
    {
        DrtemplateDataService drtemplateDataService;
        /// <summary>
        /// ASP.NET Core supplies the service through constructor injection, and every action uses
        /// this one instance.
        /// </summary>
        public DrtemplateDataController(DrtemplateDataService service)
        {
            this.drtemplateDataService =service;
        }
        /// <summary>
        /// 获取单个实体
        /// </summary>
        /// <param name="id">主键值</param>
        /// <returns></returns>
        [HttpGet("{id}")]
        public async Task<ResultValue> GetEntity(int id)
        {
            ResultValue result = ResultValue.Current;
            result.Data = await drtemplateDataService.GetEntity(id);
            return result;
        }
        /// <summary>
        /// 删除信息
        /// </summary>
        /// <param name="id">主键值</param>
        /// <returns></returns>
        [HttpDelete("{id}")]
        public async Task<ResultValue> Delete(int id)
        {
            ResultValue result = ResultValue.Current;
            // Whatever Remove returns is not passed on; the response carries only
            // ResultValue.Current as taken above.
            await drtemplateDataService.Remove(id);
            return result;
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="entity">数据实体</param>
        /// <returns></returns>
        [HttpPost("SaveForm")]
        public async Task<ResultValue> SaveForm(DrtemplateDataEntity entity)
        {
            ResultValue result = ResultValue.Current;
            // As with Delete, the outcome of SaveForm is dropped and only the result object is
            // returned.
            await drtemplateDataService.SaveForm(entity);
            return result;
        }

        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="pagination">查询参数</param>
        /// <returns></returns>
        [HttpPost("PaginaList")]
        public async Task<ResultValue> GetPaginaList(Pagination pagination)
        {
            ResultValue result = ResultValue.Current;
            result.Data = await drtemplateDataService.GetPaginaList(pagination);
            return result;
        }

        /// <summary>
        /// 查询Key
        /// </summary>
        /// <returns></returns>
        [HttpGet("SelectList")]
        public async Task<ResultValue> SelectList(int pid)
        {
            ResultValue result = ResultValue.Current;
            // AsNoTracking keeps the context from tracking rows that are only read and projected.
            var listQuery = drtemplateDataService.Find().AsNoTracking();
            // A pid of zero or below skips the filter and lists every row; pid 3 keeps only rows
            // whose PId is 3.
            if (pid>0)
                listQuery = listQuery.Where(x => x.PId == pid);
           
            // Only Id and FullName are selected, the latter renamed Name, so the database query
            // returns just these two columns.
            result.Data = await listQuery.Select(s => new { Id = s.Id, Name = s.FullName }).ToListAsync();
            return result;
        }
    }
}
