/*
 * Stores and queries data view field records through the base entity service. Single and batch
 * saves stamp the dates according to whether Id is 0. Removal finds rows by id before deleting
 * them. The paged list narrows the query using optional keys in a JSON condition string. The
 * single save goes through AddAsync or UpdateAsync, while the batch save queues every change on
 * the shared _context and writes them all with one SaveChangesAsync call.
 */
using BusinessIntelligence.Entity;
using System.Text.Json.Nodes;
using Jalrano;
using Jalrano.Json;
using Jalrano.Models;
using Microsoft.EntityFrameworkCore;
namespace BusinessIntelligence.DynamicDataSource;
///动态数据源服务
public class DynamicDataSourceService : BaseEntityService<DataViewFieldEntity>
{
    public DynamicDataSourceService(BusDbContext dbContext) : base(dbContext)
    {
    }

    /// <summary>
    /// 获取单个实体
    /// </summary>
    /// <param name="keyValue"></param>
    /// <returns></returns>
    public async Task<DataViewFieldEntity> GetEntity(int keyValue)
    {
        // Yields null when no row has this Id, so callers must handle a missing record.
        return await Find().FirstOrDefaultAsync(t => t.Id == keyValue);
    }



    /// <summary>
    /// 保存实体（新增和编辑）
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    public async Task<int> SaveForm(DataViewFieldEntity entity)
    {
        // Id 0 marks a new record and any other value is an edit of an existing row, so edits must
        // carry the stored Id.
        if (entity.Id == 0)
        {
            SetEntity(entity);
          
            return await AddAsync(entity);
        }
        SetEntity(entity);
        return await UpdateAsync(entity);
    }

    /// <summary>
    /// Branches on Id 0 like the save methods, so it must run before the entity is added and given
    /// a key. New rows get both CreateDate and ModifyDate set to now. Existing rows only get
    /// ModifyDate, which leaves the caller's CreateDate in place. User id and name fields are not
    /// touched here.
    /// </summary>
    private void SetEntity(DataViewFieldEntity entity)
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
    /// 保存实体（新增和编辑）
    /// </summary>
    /// <param name="entities">实体</param>
    /// <returns></returns>
    public async Task<int> SaveForm(List<DataViewFieldEntity> entities)
    {
        // Mixed batches are allowed: each item is queued as an add or an update by its own Id, and
        // nothing is written until the single save below.
        foreach (var t in entities)
        {
            if (t.Id == 0)
            {
                SetEntity(t);
                await _context.AddAsync(t);
            }
            else
            {
                SetEntity(t);
                _context.Update(t);
            }
        }

        // Writes all queued changes in one call and returns EF Core's count of affected entries.
        // For example, two new fields and one edited field give 3, and an empty list gives 0.
        return await _context.SaveChangesAsync();
    }

    /// <summary>
    /// 移除实体
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public async Task<int> Remove(int id)
    {
        DataViewFieldEntity entity = await Find().FirstOrDefaultAsync(t => t.Id == id);
        // An id with no matching row throws ArgumentNullException reported against the id
        // parameter, rather than returning 0.
        ArgumentNullException.ThrowIfNull(entity, nameof(id));
        return await RemoveAsync(entity);
    }

    public async Task<int> Remove(List<int> ids)
    {
        // Ids that match nothing are skipped, and a duplicated id still selects its row only once.
        var entity = await Find().Where(t => ids.Contains(t.Id)).ToListAsync();
        // An empty or wholly unmatched id list returns 0 without calling the base delete.
        if (entity.Count == 0) return 0;
        return await RemoveRangeAsync(entity);
    }

    /// <summary>
    /// 获取分页列表结果
    /// </summary>
    /// <param name="pagination"></param>
    /// <returns></returns>
    public async Task<QueryResult> GetPaginaList(Pagination pagination)
    {
        var iQuery = Find();
        // Without a condition string, the whole set is counted and paged.
        if (!string.IsNullOrEmpty(pagination.ConditionJson) && pagination.ConditionJson != "")
        {
            JsonNode jsonObject = pagination.ConditionJson.ToJObject();

            // Each text key that is present and non-empty adds a substring (Contains) filter, and
            // all filters combine with AND.
            if (jsonObject["createUserId"] != null && !string.IsNullOrEmpty(jsonObject["createUserId"].ToString()))
            {
                iQuery = iQuery.Where(t => t.CreateUserId.Contains(jsonObject["createUserId"].ToString()));
            }
            if (jsonObject["createUserName"] != null && !string.IsNullOrEmpty(jsonObject["createUserName"].ToString()))
            {
                iQuery = iQuery.Where(t => t.CreateUserName.Contains(jsonObject["createUserName"].ToString()));
            }
            if (jsonObject["modifyUserId"] != null && !string.IsNullOrEmpty(jsonObject["modifyUserId"].ToString()))
            {
                iQuery = iQuery.Where(t => t.ModifyUserId.Contains(jsonObject["modifyUserId"].ToString()));
            }
            if (jsonObject["modifyUserName"] != null && !string.IsNullOrEmpty(jsonObject["modifyUserName"].ToString()))
            {
                iQuery = iQuery.Where(t => t.ModifyUserName.Contains(jsonObject["modifyUserName"].ToString()));
            }
            if (jsonObject["databaseName"] != null && !string.IsNullOrEmpty(jsonObject["databaseName"].ToString()))
            {
                iQuery = iQuery.Where(t => t.DatabaseName.Contains(jsonObject["databaseName"].ToString()));
            }
            if (jsonObject["dataTableName"] != null && !string.IsNullOrEmpty(jsonObject["dataTableName"].ToString()))
            {
                iQuery = iQuery.Where(t => t.DataTableName.Contains(jsonObject["dataTableName"].ToString()));
            }
            if (jsonObject["dataTableField"] != null && !string.IsNullOrEmpty(jsonObject["dataTableField"].ToString()))
            {
                iQuery = iQuery.Where(t => t.DataTableField.Contains(jsonObject["dataTableField"].ToString()));
            }
            if (jsonObject["displays"] != null && !string.IsNullOrEmpty(jsonObject["displays"].ToString()))
            {
                iQuery = iQuery.Where(t => t.Displays.Contains(jsonObject["displays"].ToString()));
            }
            if (jsonObject["formula"] != null && !string.IsNullOrEmpty(jsonObject["formula"].ToString()))
            {
                iQuery = iQuery.Where(t => t.Formula.Contains(jsonObject["formula"].ToString()));
            }
            if (jsonObject["cells"] != null && !string.IsNullOrEmpty(jsonObject["cells"].ToString()))
            {
                iQuery = iQuery.Where(t => t.Cells.Contains(jsonObject["cells"].ToString()));
            }
            if (jsonObject["rowCode"] != null && !string.IsNullOrEmpty(jsonObject["rowCode"].ToString()))
            {
                iQuery = iQuery.Where(t => t.RowCode.Contains(jsonObject["rowCode"].ToString()));
            }
            if (jsonObject["tableName"] != null && !string.IsNullOrEmpty(jsonObject["tableName"].ToString()))
            {
                iQuery = iQuery.Where(t => t.TableName.Contains(jsonObject["tableName"].ToString()));
            }
            if (jsonObject["tabld"] != null && !string.IsNullOrEmpty(jsonObject["tabld"].ToString()))
            {
                iQuery = iQuery.Where(t => t.Tabld.Contains(jsonObject["tabld"].ToString()));
            }
            // Numeric keys use exact equality, reading the JSON value as an int.
            if (jsonObject["fieldType"] != null && !string.IsNullOrEmpty(jsonObject["fieldType"].ToString()))
            {
                iQuery = iQuery.Where(t => t.FieldType == jsonObject["fieldType"].GetValue<int>());
            }
            if (jsonObject["fieldProperties"] != null && !string.IsNullOrEmpty(jsonObject["fieldProperties"].ToString()))
            {
                iQuery = iQuery.Where(t => t.FieldProperties == jsonObject["fieldProperties"].GetValue<int>());
            }
            if (jsonObject["sortCode"] != null && !string.IsNullOrEmpty(jsonObject["sortCode"].ToString()))
            {
                iQuery = iQuery.Where(t => t.SortCode == jsonObject["sortCode"].GetValue<int>());
            }
            
            
        }

        // Counted before Skip/Take, so Count is the total of all matching rows, not the size of
        // the page.
        int count = await iQuery.CountAsync();
        // Page is 1-based: Page 3 with Rows 20 skips 40 rows and takes the next 20.
        iQuery = iQuery.Skip((pagination.Page - 1) * pagination.Rows).Take(pagination.Rows);
        var list = await iQuery.ToListAsync();
        return new QueryResult
        {
            Count = count,
            Data = list
        };
    }
}
