// Stands in for the Jalrano framework, which can't be had: the base of the service's DbContext.
using Microsoft.EntityFrameworkCore;

namespace Jalrano;

public class AppDbContext<TContext> : DbContext where TContext : DbContext
{
    public AppDbContext(DbContextOptions<TContext> options) : base(options)
    {
    }
}
