/*
 * Checks how the service starts for the configured database type. On the shared host it answers a
 * list request with code 0 and an array. Hosts derived with an unsupported or absent DBType fail
 * when their first client is created.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;

namespace BusinessIntelligence.Tests;

[Collection("api")]
public class StartTests(ApiFactory api)
{
    [Fact]
    public async Task ServiceStartsOnMySqlAndAnswers()
    {
        var result = await api.Get("DataView/Configure/List");
        Assert.Equal(0, result.GetProperty("code").GetInt32());
        Assert.Equal(System.Text.Json.JsonValueKind.Array, result.GetProperty("data").ValueKind);
    }

    [Fact]
    public void OtherDBTypeStopsTheStart()
    {
        // WithWebHostBuilder gives a separate derived host whose setting overrides the shared one,
        // and disposing it leaves the shared host as it was.
        using var factory = api.WithWebHostBuilder(b => b.UseSetting("ConnectionStrings:DBType", "Oracle"));
        var ex = Assert.ThrowsAny<Exception>(() => factory.CreateClient());
        // The expected message holds the name in lowercase, though the setting is given as
        // "Oracle".
        Assert.Equal("oracle DB type not supported", ex.Message);
    }

    [Fact]
    public void MissingDBTypeThrows()
    {
        // Started where there is no appsettings.json, the configuration holds no DBType.
        var root = Directory.CreateTempSubdirectory().FullName;
        using var factory = api.WithWebHostBuilder(b => b.UseContentRoot(root));
        var ex = Assert.Throws<ArgumentNullException>(() => factory.CreateClient());
        Assert.Equal("dbtype", ex.ParamName);
    }
}
