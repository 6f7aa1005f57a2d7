/*
 * Registers the data source configuration service and BusDbContext, choosing the database provider
 * from the "DBType" entry among the connection strings. Both the context and its options are
 * scoped, so each request scope gets its own instance.
 */
using BusinessIntelligence.DataSource;
using BusinessIntelligence.SubDataSource;
using Jalrano;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace BusinessIntelligence;

public class Startup : IAppStartup
{
    public void ConfigureServices(IServiceCollection services, IConfiguration configuration)
    {
        services.AddScoped<DataSource.IDataConfigureService, DataConfigureService>();

        var dbtype = configuration.GetConnectionString("DBType");
        // A missing DBType stops startup here with ArgumentNullException.
        ArgumentNullException.ThrowIfNull(dbtype, "dbtype");
        // Lower-casing makes the match case-insensitive, so "MySQL" and "mysql" both select the
        // MySQL branch.
        dbtype = dbtype.ToLower();
        var defaultConnection = configuration.GetConnectionString("DefaultConnection");
        if (dbtype == "mysql")
        {
            services.AddDbContext<BusDbContext>(options =>
            {
                // The server version is given explicitly as 5.7.18 instead of being detected, so
                // no connection is opened while configuring.
                options.UseMySql(defaultConnection!, new MySqlServerVersion(new
                Version(5, 7, 18)));//自定义版本
            }, contextLifetime: ServiceLifetime.Scoped, optionsLifetime: ServiceLifetime.Scoped);
        }
        else if (dbtype == "mssql")
        {
            services.AddDbContext<BusDbContext>(options =>
            {
                options.UseSqlServer(defaultConnection!);

            }, contextLifetime: ServiceLifetime.Scoped, optionsLifetime: ServiceLifetime.Scoped);

        }
        else
        {
            // Any value other than mysql or mssql aborts startup.
            throw new Exception(dbtype + " DB type not supported");
        }
    }
}
