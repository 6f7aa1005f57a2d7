/*
 * Passes template requests on to four entity services: the template itself, its field rows, its
 * sheet configuration and its fill-in instances. Fields and sheets point at their template through
 * PId, and a sub-template points at its parent the same way, so every lookup by parent filters on
 * PId. Each method awaits one service call or one query and returns the result unchanged.
 */
using BusinessIntelligence.Drtemplate;
using BusinessIntelligence.DrtemplateData;
using BusinessIntelligence.DrtemplateSheet;
using BusinessIntelligence.Entity;
using BusinessIntelligence.FieldTable;
using BusinessIntelligence.Models;
using Jalrano;
using Jalrano.Models;
using Microsoft.EntityFrameworkCore;

namespace BusinessIntelligence.Application
{
    /// <summary>
    /// 填报模板：模板、字段、子工作表及填报实例
    /// </summary>
    public class DrtemplateApplication : IService
    {
        private readonly DrtemplateService drtemplateService;
        private readonly FieldTableService fieldTableService;
        private readonly DrtemplateSheetService sheetService;
        private readonly DrtemplateDataService dataService;

        public DrtemplateApplication(DrtemplateService drtemplateService,
            FieldTableService fieldTableService,
            DrtemplateSheetService sheetService,
            DrtemplateDataService dataService)
        {
            this.drtemplateService = drtemplateService;
            this.fieldTableService = fieldTableService;
            this.sheetService = sheetService;
            this.dataService = dataService;
        }

        public async Task<DrtemplateEntity> GetEntity(int id) => await drtemplateService.GetEntity(id);

        public async Task<int> Remove(int id) => await drtemplateService.Remove(id);

        /// <summary>
        /// ToEntity copies every template column, Id and audit values included, into a new entity,
        /// so the service gets the values exactly as posted and not a row loaded from the database.
        /// </summary>
        public async Task<int> SaveForm(DrtemplateModel model) => await drtemplateService.SaveForm(model.ToEntity());

        public async Task<QueryResult> GetPaginaList(Pagination pagination) => await drtemplateService.GetPaginaList(pagination);

        /// <summary>
        /// 子表模板：上级模板为 id 的模板
        /// </summary>
        public async Task<DrtemplateEntity?> SlaveEntity(int id)
            => await drtemplateService.Find().FirstOrDefaultAsync(t => t.PId == id);

        public async Task<int> FieldSaveForm(FieldEntity entity) => await fieldTableService.SaveForm(entity);

        /// <summary>
        /// The whole list goes to the service in one call; each row keeps the PId the client sent,
        /// since nothing here sets it.
        /// </summary>
        public async Task<int> FieldSaveForms(List<FieldEntity> entities) => await fieldTableService.SaveForm(entities);

        /// <summary>
        /// No sort is applied, so the rows come in whatever order the database gives; an id with no
        /// fields gives an empty list.
        /// </summary>
        public async Task<List<FieldEntity>> FieldList(int id)
            => await fieldTableService.Find().Where(t => t.PId == id).ToListAsync();

        public async Task<int> FieldRemove(int id) => await fieldTableService.Remove(id);

        /// <summary>
        /// Gives null when the template has no sheet; if several sheets share the PId, no order is
        /// given, so which one comes back is not fixed.
        /// </summary>
        public async Task<DrtemplateSheetEntity?> SheetGetEntityByParentId(int id)
            => await sheetService.Find().FirstOrDefaultAsync(t => t.PId == id);

        /// <summary>
        /// Only Id, PId and Content reach the entity, so the audit columns of BaseEntity are not
        /// filled from the request here.
        /// </summary>
        public async Task<int> SheetSaveForm(DrtemplateSheetModel model)
            => await sheetService.SaveForm(new DrtemplateSheetEntity() { Id = model.Id, PId = model.PId, Content = model.Content });

        /// <summary>
        /// 填报实例 Id/Name 列表
        /// </summary>
        public async Task<object> DataListSelectSimple()
            => await dataService.Find().AsNoTracking().Select(s => new { Id = s.Id, Name = s.FullName }).ToListAsync();
    }
}
