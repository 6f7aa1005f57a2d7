/*
 * Builds the web host from Startup's registrations plus each concrete IService class in the
 * assembly, creates the database if absent, then serves the controllers.
 */
using BusinessIntelligence;
using Jalrano;

var builder = WebApplication.CreateBuilder(args);
new Startup().ConfigureServices(builder.Services, builder.Configuration);
// Each concrete class implementing IService is registered per request scope, so application
// classes get their services injected without being listed one by one.
foreach (var type in typeof(Startup).Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && typeof(IService).IsAssignableFrom(t)))
{
    builder.Services.AddScoped(type);
}
// The request models' text fields (MasterDataRecord's among them) are optional, nullable or not.
builder.Services.AddControllers(options => options.SuppressImplicitRequiredAttributeForNonNullableReferenceTypes = true);

var app = builder.Build();
using (var scope = app.Services.CreateScope())
{
    // EnsureCreated creates the database and its tables only when the database does not exist; an
    // existing database is left as it is, so later model changes are not applied to it.
    scope.ServiceProvider.GetRequiredService<BusDbContext>().Database.EnsureCreated();
}
app.MapControllers();
app.Run();
