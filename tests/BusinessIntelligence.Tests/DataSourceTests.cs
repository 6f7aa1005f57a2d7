/*
 * Tests the data source routes: saving a source from its host, database, user and password,
 * reading it back with the connection string built from those parts, listing it raw and as models,
 * deleting it, and refusing sources that cannot be connected to.
 */
using System.Text.Json;

namespace BusinessIntelligence.Tests;

[Collection("api")]
public class DataSourceTests(ApiFactory api)
{
    /// <summary>Saves a MYSQL source on bi_source from its parts and gives its id.</summary>
    public static async Task<int> SaveSource(ApiFactory api, string name)
    {
        var saved = await api.Post("DataView/Configure/SaveForm",
            new { name, bType = 1, dataSource = "127.0.0.1", initialCatalog = "bi_source", userID = "bi", password = "bi" });
        Assert.Equal(0, saved.GetProperty("code").GetInt32());
        var list = await api.Get("DataView/Configure/List");
        // The last source with the name is taken, since the shared database may already hold
        // earlier sources of the same name.
        return list.GetProperty("data").EnumerateArray().Last(s => s.GetProperty("name").GetString() == name).GetProperty("id").GetInt32();
    }

    [Fact]
    public async Task SourceIsSavedListedReadAndDeleted()
    {
        var id = await SaveSource(api, "listed source");

        var source = (await api.Get($"DataView/Configure/{id}")).GetProperty("data");
        Assert.Equal("bi_source", source.GetProperty("initialCatalog").GetString());
        Assert.Equal(1, source.GetProperty("bType").GetInt32());
        // The connection string is built from the parts, with the short command timeout.
        var connection = source.GetProperty("connectionStrings").GetString()!;
        Assert.Contains("Server=127.0.0.1", connection);
        Assert.Contains("Database=bi_source", connection);
        Assert.Contains("User ID=bi", connection);
        Assert.Contains("Default Command Timeout=5", connection);
        var raw = await api.Get("DataConfigure/List");
        // The raw route returns the stored entity, whose BType is the enum name as text, while the
        // model route returns the number.
        Assert.Contains(raw.GetProperty("data").EnumerateArray(), s => s.GetProperty("id").GetInt32() == id && s.GetProperty("bType").GetString() == "MYSQL");

        await api.Delete($"DataView/Configure/{id}");
        // A read after the delete still answers success, with null data rather than an error.
        Assert.Equal(JsonValueKind.Null, (await api.Get($"DataView/Configure/{id}")).GetProperty("data").ValueKind);
    }

    [Theory]
    [InlineData(1, "wrong")]
    [InlineData(0, "bi")]
    public async Task UnreachableSourceAnswersErrorsAndSavesNothing(int bType, string password)
    {
        // The count taken before the save lets the test show that the failed save added no row.
        var before = (await api.Get("DataView/Configure/List")).GetProperty("data").GetArrayLength();

        var result = await api.Post("DataView/Configure/SaveForm",
            new { name = "unreachable", bType, dataSource = "127.0.0.1", initialCatalog = "bi_source", userID = "bi", password });

        // Code 1 is errors in the envelope's CodeStatus order, 0 being success.
        Assert.Equal(1, result.GetProperty("code").GetInt32());
        Assert.Equal("数据库连接失败", result.GetProperty("msg").GetString());
        Assert.Equal(before, (await api.Get("DataView/Configure/List")).GetProperty("data").GetArrayLength());
    }
}
