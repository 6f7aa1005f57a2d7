/*
 * Reads and writes DataViewRelatEntity rows through BusDbContext. An Id of zero marks a new
 * entity: it is added and gets CreateDate stamped, while any other Id is updated as given. The
 * list overload stages every entity on the context and saves them with one SaveChangesAsync call.
 * GetPaginaList narrows the query with optional filters read from a JSON condition string, counts
 * the matches, then returns one page of them.
 */
using BusinessIntelligence.Entity;
using Jalrano;
using Jalrano.Json;
using Jalrano.Models;
using Microsoft.EntityFrameworkCore;

namespace BusinessIntelligence.SubDataSource;

/// <summary>
/// 数据视图-关联关系表;
/// BUS._dva_dataview_related 的数据库访问对象;
/// </summary>
public class SubDataSourceService : BaseEntityService<DataViewRelatEntity>
{
    public SubDataSourceService(BusDbContext dbContext) : base(dbContext)
    {
    }
    public async Task<DataViewRelatEntity> GetEntity(int keyValue)
        => await Find().FirstOrDefaultAsync(t => t.Id == keyValue);

    public async Task<int> SaveForm(DataViewRelatEntity entity)
    {
        // Both branches call SetEntity, but only the insert path changes anything, because
        // SetEntity acts only when Id is zero.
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
    private void SetEntity(DataViewRelatEntity entity)
    {
        if (entity.Id == 0)
        {
            // Only new rows get CreateDate; an update keeps whatever CreateDate the incoming
            // entity already carries.
            entity.CreateDate = DateTime.Now;
        }
    }
    public async Task<int> SaveForm(List<DataViewRelatEntity> entities)
    {
        foreach (var entity in entities)
        {
            if (entity.Id == 0)
            {
                SetEntity(entity);
                // Entities are only staged here; nothing is written until the single
                // SaveChangesAsync after the loop.
                await _context.AddAsync(entity);
            }
            else
            {
                SetEntity(entity);
                _context.Update(entity);
            }
        }
        // Returns the number of rows affected by the whole batch; an empty list saves nothing and
        // returns 0.
        return await _context.SaveChangesAsync();
    }


    public async Task<int> Remove(int id)
    {
        DataViewRelatEntity entity = await Find().FirstOrDefaultAsync(t => t.Id == id);
        // An unknown id throws ArgumentNullException named "id" rather than returning 0.
        ArgumentNullException.ThrowIfNull(entity, "id");
        return await RemoveAsync(entity);
    }
    public async Task<int> Remove(List<int> ids)
    {
        List<DataViewRelatEntity> entities = await Find().Where(t => ids.Contains(t.Id)).ToListAsync();
        // When none of the ids match, 0 is returned without calling RemoveRangeAsync; ids that
        // match nothing are ignored.
        if (entities.Count == 0)
        {
            return 0;
        }
        return await RemoveRangeAsync(entities);
    }


    public async Task<QueryResult> GetPaginaList(Pagination pagination)
    {
        var iQuery = Find();
        if (!string.IsNullOrEmpty(pagination.ConditionJson) && pagination.ConditionJson != "")
        {
            // Each recognised key that is present and non-empty adds its own Where clause, so the
            // filters combine with AND. Unknown keys are ignored.
            var queryJson = pagination.ConditionJson.ToJObject();
            if (queryJson!["createUserId"] != null && !string.IsNullOrEmpty(queryJson!["createUserId"]!.ToString()))
            {
                iQuery = iQuery.Where(t => t.CreateUserId!.Contains(queryJson!["createUserId"]!.ToString()));
            }
            if (queryJson!["createUserName"] != null && !string.IsNullOrEmpty(queryJson!["createUserName"]!.ToString()))
            {
                iQuery = iQuery.Where(t => t.CreateUserName!.Contains(queryJson!["createUserName"]!.ToString()));
            }
            if (queryJson!["modifyUserId"] != null && !string.IsNullOrEmpty(queryJson!["modifyUserId"]!.ToString()))
            {
                iQuery = iQuery.Where(t => t.ModifyUserId!.Contains(queryJson!["modifyUserId"]!.ToString()));
            }
            if (queryJson!["modifyUserName"] != null && !string.IsNullOrEmpty(queryJson!["modifyUserName"]!.ToString()))
            {
                iQuery = iQuery.Where(t => t.ModifyUserName!.Contains(queryJson!["modifyUserName"]!.ToString()));
            }
            if (queryJson!["name"] != null && !string.IsNullOrEmpty(queryJson!["name"]!.ToString()))
            {
                iQuery = iQuery.Where(t => t.Name.Contains(queryJson!["name"]!.ToString()));
            }
            if (queryJson!["sSource"] != null && !string.IsNullOrEmpty(queryJson!["sSource"]!.ToString()))
            {
                iQuery = iQuery.Where(t => t.SSource.Contains(queryJson!["sSource"]!.ToString()));
            }
            if (queryJson!["wSource"] != null && !string.IsNullOrEmpty(queryJson!["wSource"]!.ToString()))
            {
                iQuery = iQuery.Where(t => t.WSource.Contains(queryJson!["wSource"]!.ToString()));
            }
            if (queryJson!["field"] != null && !string.IsNullOrEmpty(queryJson!["field"]!.ToString()))
            {
                iQuery = iQuery.Where(t => t.Field.Contains(queryJson!["field"]!.ToString()));
            }
            if (queryJson!["mainId"] != null && !string.IsNullOrEmpty(queryJson!["mainId"]!.ToString()))
            {
                iQuery = iQuery.Where(t => t.MainId.Contains(queryJson!["mainId"]!.ToString()));
            }
            if (queryJson!["cells"] != null && !string.IsNullOrEmpty(queryJson!["cells"]!.ToString()))
            {
                iQuery = iQuery.Where(t => t.Cells.Contains(queryJson!["cells"]!.ToString()));
            }
            if (queryJson!["number"] != null && !string.IsNullOrEmpty(queryJson!["number"]!.ToString()))
            {
                // Number is matched exactly, with the JSON value read as an int; every other
                // filter is a substring Contains match.
                iQuery = iQuery.Where(t => t.Number == queryJson!["number"]!.GetValue<int>());
            }
            if (queryJson!["formula"] != null && !string.IsNullOrEmpty(queryJson!["formula"]!.ToString()))
            {
                iQuery = iQuery.Where(t => t.Formula.Contains(queryJson!["formula"]!.ToString()));
            }
            if (queryJson!["tableName"] != null && !string.IsNullOrEmpty(queryJson!["tableName"]!.ToString()))
            {
                iQuery = iQuery.Where(t => t.TableName!.Contains(queryJson!["tableName"]!.ToString()));
            }
            if (queryJson!["statistics"] != null && !string.IsNullOrEmpty(queryJson!["statistics"]!.ToString()))
            {
                iQuery = iQuery.Where(t => t.Statistics.Contains(queryJson!["statistics"]!.ToString()));
            }
        }
        // The count is taken after filtering but before paging, so it is the total number of
        // matches rather than the page size.
        int count = await iQuery.CountAsync();
        // Page is 1-based. For example, Page 3 with Rows 20 skips 40 rows and takes the next 20,
        // which are rows 41 to 60.
        iQuery = iQuery.Skip((pagination.Page - 1) * pagination.Rows).Take(pagination.Rows);
        return new QueryResult
        {
            Count = count,
            Data = await iQuery.ToListAsync()
        };
    }
}
