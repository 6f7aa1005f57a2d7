/*
 * Provides create, update, delete and paged search for MasterDataViewEntity rows, using the base
 * class's query and write helpers and, for batch saves, its shared _context directly. Every save
 * path first runs SetEntity, which stamps CreateDate and ModifyDate on new entities and only
 * ModifyDate on existing ones. The paged search builds chained filters from optional keys in a
 * JSON condition string, counts the matches, then returns one page ordered by most recent
 * modification first.
 */
using BusinessIntelligence.Entity;
using Jalrano;
using Jalrano.Models;
using Jalrano.Json;
using Microsoft.EntityFrameworkCore;
using System.Text.Json.Nodes;

namespace BusinessIntelligence.MasterDataSource
{
    public class MasterDataSourceService : BaseEntityService<MasterDataViewEntity>
    {
        public MasterDataSourceService(BusDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="keyValue"></param>
        /// <returns></returns>
        public async Task<MasterDataViewEntity> GetEntity(int keyValue)
        {
            // Yields null when no row has this Id.
            return await Find().FirstOrDefaultAsync(t => t.Id == keyValue);
        }

        /// <summary>
        /// 添加或修改实体
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public async Task<int> SaveForm(MasterDataViewEntity entity)
        {
            // Id 0 sends the entity to AddAsync as new; any other Id goes to UpdateAsync.
            if (entity.Id == 0)
            {
                SetEntity(entity);
                return await AddAsync(entity);
            }
            else
            {
                SetEntity(entity);
                return await UpdateAsync(entity);
            }
        }


        /// <summary>
        /// The dates come from separate DateTime.Now calls in local time, so on a new entity
        /// CreateDate and ModifyDate may differ slightly; an update never touches CreateDate.
        /// </summary>
        private void SetEntity(MasterDataViewEntity entity)
        {
            if (entity.Id == 0)
            {
                entity.CreateDate = DateTime.Now;
                entity.ModifyDate = DateTime.Now;
            }
            else
            {
                entity.ModifyDate = DateTime.Now;
            }
        }

        /// <summary>
        /// 添加或修改实体
        /// </summary>
        /// <param name="entities"></param>
        /// <returns></returns>
        public async Task<int> SaveForm(List<MasterDataViewEntity> entities)
        {
            // Entities are only tracked in the loop; the one SaveChangesAsync after it writes them
            // all and returns the number of state entries written.
            foreach (var entity in entities)
            {
                if (entity.Id == 0)
                {
                    SetEntity(entity);
                    await _context.AddAsync(entity);
                }
                else
                {
                    SetEntity(entity);
                    _context.Update(entity);
                }
            }
            return await _context.SaveChangesAsync();
        }

        /// <summary>
        /// 删除实体
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<int> Remove(int id)
        {
            // An unknown id raises ArgumentNullException naming "id", while the list overload
            // returns 0 instead.
            var entity = await Find().FirstOrDefaultAsync(t => t.Id == id);
            //不存在
            ArgumentNullException.ThrowIfNull(entity, nameof(id));
            return await RemoveAsync(entity);
        }

        /// <summary>
        /// 删除实体
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public async Task<int> Remove(List<int> ids)
        {
            // Ids without a matching row are ignored; only rows actually found are passed to
            // RemoveRangeAsync.
            var entities = await Find().Where(t => ids.Contains(t.Id)).ToListAsync();
            if (entities.Count == 0)
            {
                return 0;
            }
            return await RemoveRangeAsync(entities);
        }

        /// <summary>
        /// 获取分页列表
        /// </summary>
        /// <param name="pagination"></param>
        /// <returns></returns>
        public async Task<QueryResult> GetPaginaList(Pagination pagination)
        {
            var iQuery = Find();

            if (!string.IsNullOrEmpty(pagination.ConditionJson) && pagination.ConditionJson != "")
            {
                // Only keys that are present with non-empty text add a filter, and all filters
                // must hold together. Text keys such as name and sSource match by substring, while
                // number matches exactly via GetValue<int>.
                var dic = JsonExtend.ToJObject(pagination.ConditionJson);
                if (dic["createUserId"] != null && !string.IsNullOrEmpty(dic["createUserId"].ToString()))
                {
                    iQuery = iQuery.Where(t => t.CreateUserId.Contains(dic["createUserId"].ToString()));
                }
                if (dic["createUserName"] != null && !string.IsNullOrEmpty(dic["createUserName"].ToString()))
                {
                    iQuery = iQuery.Where(t => t.CreateUserName.Contains(dic["createUserName"].ToString()));
                }
                if (dic["modifyUserId"] != null && !string.IsNullOrEmpty(dic["modifyUserId"].ToString()))
                {
                    iQuery = iQuery.Where(t => t.ModifyUserId.Contains(dic["modifyUserId"].ToString()));
                }
                if (dic["modifyUserName"] != null && !string.IsNullOrEmpty(dic["modifyUserName"].ToString()))
                {
                    iQuery = iQuery.Where(t => t.ModifyUserName.Contains(dic["modifyUserName"].ToString()));
                }
                if (dic["name"] != null && !string.IsNullOrEmpty(dic["name"].ToString()))
                {
                    iQuery = iQuery.Where(t => t.Name.Contains(dic["name"].ToString()));
                }
                if (dic["sSource"] != null && !string.IsNullOrEmpty(dic["sSource"].ToString()))
                {
                    iQuery = iQuery.Where(t => t.SSource.Contains(dic["sSource"].ToString()));
                }
                if (dic["field"] != null && !string.IsNullOrEmpty(dic["field"].ToString()))
                {
                    iQuery = iQuery.Where(t => t.Field.Contains(dic["field"].ToString()));
                }
                if (dic["number"] != null && !string.IsNullOrEmpty(dic["number"].ToString()))
                {
                    iQuery = iQuery.Where(t => t.Number == dic["number"].GetValue<int>());
                }
                if (dic["statisticType"] != null && !string.IsNullOrEmpty(dic["statisticType"].ToString()))
                {
                    iQuery = iQuery.Where(t => t.StatisticType.Contains(dic["statisticType"].ToString()));
                }
            }

            // Counting happens before ordering and paging, so Count is the full number of matches.
            var count = await iQuery.CountAsync();
            // Sorting by ModifyDate descending before Skip/Take gives pages a defined order,
            // newest changes first. Page 2 with Rows 10 skips 10 rows and returns rows 11 to 20.
            iQuery = iQuery.OrderByDescending(t => t.ModifyDate).Skip((pagination.Page - 1) * pagination.Rows).Take(pagination.Rows);
            var data = new QueryResult
            {
                Count = count,
                Data = await iQuery.ToListAsync(),
            };
            return data;
        }
    }
}
