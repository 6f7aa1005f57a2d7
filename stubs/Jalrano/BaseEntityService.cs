// Stands in for the Jalrano framework, which can't be had: an entity's queries and writes on EF Core.
using Microsoft.EntityFrameworkCore;

namespace Jalrano;

public class BaseEntityService<T> : IService where T : class
{
    protected readonly DbContext _context;

    public BaseEntityService(DbContext context)
    {
        _context = context;
    }

    public IQueryable<T> Find() => _context.Set<T>();

    /// <summary>Each write saves at once and gives the number of rows written.</summary>
    public async Task<int> AddAsync(T entity)
    {
        await _context.AddAsync(entity);
        return await _context.SaveChangesAsync();
    }

    public async Task<int> UpdateAsync(T entity)
    {
        _context.Update(entity);
        return await _context.SaveChangesAsync();
    }

    public async Task<int> RemoveAsync(T entity)
    {
        _context.Remove(entity);
        return await _context.SaveChangesAsync();
    }

    public async Task<int> RemoveRangeAsync(IEnumerable<T> entities)
    {
        _context.RemoveRange(entities);
        return await _context.SaveChangesAsync();
    }
}
