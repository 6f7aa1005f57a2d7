/*
 * Handles create, read, update, delete and paged search for DrtemplateSheetEntity rows through
 * BusDbContext. SetEntity stamps audit dates before either SaveForm overload writes, and the list
 * overload batches all adds and updates into a single SaveChangesAsync. GetPaginaList narrows rows
 * by creator and modifier text from a JSON condition string, totals the matches, then returns the
 * requested page newest ModifyDate first.
 */
using Jalrano;
using Jalrano.Json;
using Jalrano.Models;
using Microsoft.EntityFrameworkCore;
using BusinessIntelligence.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BusinessIntelligence.DrtemplateSheet
{
    public class DrtemplateSheetService : BaseEntityService<DrtemplateSheetEntity>
    {

        public DrtemplateSheetService(BusDbContext dbContext) : base(dbContext)
        {

        }

        /// <summary>
        /// 详情
        /// </summary>
        /// <param name="keyValue">主键</param>
        public async Task<DrtemplateSheetEntity> GetEntity(int keyValue)
        {
            // Null comes back when no row has this key.
            return await Find().FirstOrDefaultAsync(t => t.Id == keyValue);
        }

        /// <summary>
        /// 保存表单（新增、修改）
        /// </summary>
        /// <param name="entity">实体对象</param>
        public async Task<int> SaveForm(DrtemplateSheetEntity entity)
        {
            // An unsaved entity is recognised by Id 0 and inserted; a non-zero Id is treated as an
            // existing row and updated.
            if (entity.Id == 0)
            {
                //新增
                SetEntity(entity);
                return await AddAsync(entity);
            }
            else
            {
                //更新
                SetEntity(entity);
                return await UpdateAsync(entity);
            }
        }
        /// <summary>
        /// New entities get CreateDate and ModifyDate from the local clock; existing ones only have
        /// ModifyDate refreshed, so their CreateDate is left as supplied.
        /// </summary>
        public void SetEntity(DrtemplateSheetEntity entity)
        {
            if (entity.Id == 0)
            {
                //新增
                entity.CreateDate = DateTime.Now;
                entity.ModifyDate = DateTime.Now;
            }
            else
            {
                entity.ModifyDate = DateTime.Now;
            }

        }
        /// <summary>
        /// 保存表单（新增、修改）
        /// </summary>
        /// <param name="entities">实体对象</param>
        public async Task<int> SaveForm(List<DrtemplateSheetEntity> entities)
        {
            // The loop only tracks each entity as added or modified; the SaveChangesAsync after it
            // commits the whole batch at once and returns how many entries were written.
            foreach (var entity in entities)
            {
                if (entity.Id == 0)
                {
                    //新增
                    SetEntity(entity);
                    await _context.AddAsync(entity).ConfigureAwait(false);
                }
                else
                {
                    //更新
                    SetEntity(entity);
                    _context.Update(entity);
                }
            }
            return await _context.SaveChangesAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">主键</param>
        public async Task<int> Remove(int id)
        {
            var entity = await Find().FirstOrDefaultAsync(t => t.Id == id);
            // When the key matches nothing, an ArgumentNullException naming id is thrown.
            ArgumentNullException.ThrowIfNull(entity, nameof(id));
            return await RemoveAsync(entity);
        }

        /// <summary>
        /// 批量删除数据
        /// </summary>
        public async Task<int> Remove(List<int> ids)
        {
            // Missing ids are ignored; an empty match returns 0 and skips RemoveRangeAsync.
            var entities = await Find().Where(t => ids.Contains(t.Id)).ToListAsync();
            if (entities.Count == 0)
            {
                return 0;
            }
            return await this.RemoveRangeAsync(entities);
        }

        /// <summary>
        /// 获取分页数据列表
        /// </summary>
        /// <param name="pagination">分页对象</param>
        public async Task<QueryResult> GetPaginaList(Pagination pagination)
        {
            var iQuery = Find();
            //条件查询
            if (!string.IsNullOrEmpty(pagination.ConditionJson) && pagination.ConditionJson != "")
            {
                // Each of the four creator and modifier keys, when present and non-empty, adds a
                // contains-filter on its column; unrecognised keys are ignored.
                var queryJson = pagination.ConditionJson.ToJObject();

                // For example {"createUserName":"li","modifyUserId":""} keeps rows whose
                // CreateUserName contains "li" and ignores the empty modifyUserId.
                if (queryJson["createUserId"] != null && !string.IsNullOrEmpty(queryJson["createUserId"].ToString()))
                {
                    iQuery = iQuery.Where(t => t.CreateUserId.Contains(queryJson["createUserId"].ToString()));
                }
                if (queryJson["createUserName"] != null && !string.IsNullOrEmpty(queryJson["createUserName"].ToString()))
                {
                    iQuery = iQuery.Where(t => t.CreateUserName.Contains(queryJson["createUserName"].ToString()));
                }
                if (queryJson["modifyUserId"] != null && !string.IsNullOrEmpty(queryJson["modifyUserId"].ToString()))
                {
                    iQuery = iQuery.Where(t => t.ModifyUserId.Contains(queryJson["modifyUserId"].ToString()));
                }
                if (queryJson["modifyUserName"] != null && !string.IsNullOrEmpty(queryJson["modifyUserName"].ToString()))
                {
                    iQuery = iQuery.Where(t => t.ModifyUserName.Contains(queryJson["modifyUserName"].ToString()));
                }
            }
            // The total is counted over the filtered query before any paging is applied.
            var count = await iQuery.CountAsync();
            // With Page 2 and Rows 15 this skips 15 rows and returns the next 15, newest
            // ModifyDate first.
            iQuery = iQuery.OrderByDescending(t => t.ModifyDate).Skip((pagination.Page - 1) * pagination.Rows).Take(pagination.Rows);

            QueryResult result = new QueryResult
            {
                Count = count,
                Data = await iQuery.ToListAsync()
            };
            return result;
        }
    }
}
