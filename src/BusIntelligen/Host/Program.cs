using BusinessIntelligence;
using Jalrano;

var builder = WebApplication.CreateBuilder(args);
new Startup().ConfigureServices(builder.Services, builder.Configuration);
var assembly = typeof(Startup).Assembly;
foreach (var type in assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericType && typeof(IService).IsAssignableFrom(t)))
{
    builder.Services.AddScoped(type);
}
builder.Services.AddControllers(options => options.SuppressImplicitRequiredAttributeForNonNullableReferenceTypes = true)
    .AddApplicationPart(assembly);

var app = builder.Build();
using (var scope = app.Services.CreateScope())
{
    scope.ServiceProvider.GetRequiredService<BusDbContext>().Database.EnsureCreated();
}
app.MapControllers();
app.Run();
