// Stands in for the Jalrano framework, which can't be had: a module's service registration.
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Jalrano;

public interface IAppStartup
{
    void ConfigureServices(IServiceCollection services, IConfiguration configuration);
}
