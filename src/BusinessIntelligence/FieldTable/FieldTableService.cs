/*
 * Provides create, update, delete and paged search for FieldEntity rows on top of
 * BaseEntityService and the BusDbContext passed to it. Single saves and deletes use the base
 * class's AddAsync, UpdateAsync, RemoveAsync and RemoveRangeAsync. The batch save works on the
 * shared _context directly, so one SaveChangesAsync call writes every change. Both save paths run
 * SetEntity first. The paged search turns optional keys in a JSON condition string into chained
 * filters, counts the matches and returns one page.
 */
using BusinessIntelligence.Entity;
using Jalrano;
using Jalrano.Models;
using Jalrano.Json;
using Microsoft.EntityFrameworkCore;
using System.Text.Json.Nodes;

namespace BusinessIntelligence.FieldTable
{
    public class FieldTableService : BaseEntityService<FieldEntity>
    {
        public FieldTableService(BusDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="keyValue"></param>
        /// <returns></returns>
        public async Task<FieldEntity> GetEntity(int keyValue)
        {
            // Returns null rather than throwing when no row has this Id, so callers must check the
            // result.
            return await Find().FirstOrDefaultAsync(t => t.Id == keyValue);
        }

        /// <summary>
        /// 添加或修改实体
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public async Task<int> SaveForm(FieldEntity entity)
        {
            // An Id of 0 marks an entity not yet stored; any other value goes to UpdateAsync, so a
            // nonzero Id with no matching row is never turned into an insert.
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
        /// Only new entities get CreateDate set, to local time; existing entities pass through
        /// unchanged and keep whatever dates the caller supplied.
        /// </summary>
        private void SetEntity(FieldEntity entity)
        {
            if (entity.Id == 0)
            {
                entity.CreateDate = DateTime.Now;
            }
        }

        /// <summary>
        /// 添加或修改实体
        /// </summary>
        /// <param name="entities"></param>
        /// <returns></returns>
        public async Task<int> SaveForm(List<FieldEntity> entities)
        {
            // Entities are only marked Added or Modified inside the loop; nothing reaches the
            // database until the single SaveChangesAsync after it.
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
            // Returns the number of state entries written; an empty list adds nothing here, so the
            // result is 0 unless the context already tracked other changes.
            return await _context.SaveChangesAsync();
        }

        /// <summary>
        /// 删除实体
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<int> Remove(int id)
        {
            // A missing id throws ArgumentNullException naming "id", whereas the list overload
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
            // Ids with no matching row are skipped silently, and duplicate ids still match their
            // row only once.
            var entities = await Find().Where(t => ids.Contains(t.Id)).ToListAsync();
            // Returning early skips RemoveRangeAsync entirely; 0 then means no row matched.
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
            // Each filter below is chained onto this query, so all supplied conditions must hold
            // together.
            var iQuery = Find();

            if (!string.IsNullOrEmpty(pagination.ConditionJson) && pagination.ConditionJson != "")
            {
                // A key adds a filter only when it exists and its text is non-empty, so
                // {"tableName":""} adds no filter.
                var dic = JsonExtend.ToJObject(pagination.ConditionJson);
                if (dic["createUserId"] != null && !string.IsNullOrEmpty(dic["createUserId"].ToString()))
                {
                    // Text keys match by substring: createUserId "ab" selects a row whose
                    // CreateUserId is "xaby".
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
                if (dic["tableName"] != null && !string.IsNullOrEmpty(dic["tableName"].ToString()))
                {
                    iQuery = iQuery.Where(t => t.TableName.Contains(dic["tableName"].ToString()));
                }
                if (dic["dataTableName"] != null && !string.IsNullOrEmpty(dic["dataTableName"].ToString()))
                {
                    iQuery = iQuery.Where(t => t.DataTableName.Contains(dic["dataTableName"].ToString()));
                }
                if (dic["dataTableField"] != null && !string.IsNullOrEmpty(dic["dataTableField"].ToString()))
                {
                    iQuery = iQuery.Where(t => t.DataTableField.Contains(dic["dataTableField"].ToString()));
                }
                if (dic["displays"] != null && !string.IsNullOrEmpty(dic["displays"].ToString()))
                {
                    iQuery = iQuery.Where(t => t.Displays.Contains(dic["displays"].ToString()));
                }
                if (dic["formula"] != null && !string.IsNullOrEmpty(dic["formula"].ToString()))
                {
                    iQuery = iQuery.Where(t => t.Formula.Contains(dic["formula"].ToString()));
                }
                if (dic["cells"] != null && !string.IsNullOrEmpty(dic["cells"].ToString()))
                {
                    // The numeric keys cells, rowCode, state and types compare for exact equality
                    // on the value read with GetValue<int>, not by substring.
                    iQuery = iQuery.Where(t => t.Cells == dic["cells"].GetValue<int>());
                }
                if (dic["rowCode"] != null && !string.IsNullOrEmpty(dic["rowCode"].ToString()))
                {
                    iQuery = iQuery.Where(t => t.RowCode == dic["rowCode"].GetValue<int>());
                }
                if (dic["state"] != null && !string.IsNullOrEmpty(dic["state"].ToString()))
                {
                    iQuery = iQuery.Where(t => t.State == dic["state"].GetValue<int>());
                }
                if (dic["types"] != null && !string.IsNullOrEmpty(dic["types"].ToString()))
                {
                    iQuery = iQuery.Where(t => t.Types == dic["types"].GetValue<int>());
                }
                if (dic["statistics"] != null && !string.IsNullOrEmpty(dic["statistics"].ToString()))
                {
                    iQuery = iQuery.Where(t => t.Statistics.Contains(dic["statistics"].ToString()));
                }
            }

            // The count is taken before paging, so Count reports every matching row, not just this
            // page.
            var count = await iQuery.CountAsync();
            // Page is 1-based: Page 3 with Rows 20 skips 40 rows and takes 20. No ordering is
            // applied, so which rows land on which page is left to the database.
            iQuery = iQuery.Skip((pagination.Page - 1) * pagination.Rows).Take(pagination.Rows);
            var data = new QueryResult
            {
                Count = count,
                Data = await iQuery.ToListAsync(),
            };
            return data;
        }
    }
}
