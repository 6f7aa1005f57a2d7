/*
 * Tests the data view routes: views saved with their field rows, read, paged by condition and
 * deleted; column names read by running SQL on a source; deletion refused while a template uses a
 * view; and relations between views. SaveView makes a fresh source for each view, so views from
 * different tests never share a source.
 */
using System.Text.Json;

namespace BusinessIntelligence.Tests;

[Collection("api")]
public class DataViewTests(ApiFactory api)
{
    /// <summary>Saves a view of bi_source's sales with two field rows and gives its id.</summary>
    public static async Task<int> SaveView(ApiFactory api, string name, string sql = "SELECT id, region, amount FROM sales")
    {
        // The source is named after the view, so each call finds its own new source by name.
        var dsId = await DataSourceTests.SaveSource(api, name + " source");
        // Sort codes 2 and 1 are sent out of order so the field listing can show the SortCode
        // sort, and the empty displays lets the report tests show the label falling back to the
        // field name.
        await api.Post("DataView/Master/SaveForm", new
        {
            name, sSource = sql, dsId, number = 7,
            dataList = new[] { new { dataTableField = "region", displays = "Region", sortCode = 2 }, new { dataTableField = "amount", displays = "", sortCode = 1 } },
        });
        var list = await api.Get("DataView/Master/List");
        // The last view of that name is taken, since the shared database can hold earlier views
        // with the same name.
        return list.GetProperty("data").EnumerateArray().Last(v => v.GetProperty("name").GetString() == name).GetProperty("id").GetInt32();
    }

    [Fact]
    public async Task ViewIsSavedWithItsFieldsReadPagedAndDeleted()
    {
        var id = await SaveView(api, "deleted view");
        var view = (await api.Get($"DataView/Master/{id}")).GetProperty("data");
        Assert.Equal(7, view.GetProperty("number").GetInt32());
        // The request sent no createDate, so a non-null value shows the save filled it.
        Assert.NotEqual(JsonValueKind.Null, view.GetProperty("createDate").ValueKind);

        // A new view's fields get its Id, and come in SortCode order.
        var fields = (await api.Get($"DataView/DataViewField/{id}")).GetProperty("data");
        Assert.Equal(new[] { "amount", "region" }, fields.EnumerateArray().Select(f => f.GetProperty("dataTableField").GetString()));
        Assert.All(fields.EnumerateArray(), f => Assert.Equal(id, f.GetProperty("pId").GetInt32()));

        // The first listed field is amount, the one with the lower SortCode; removing it leaves
        // one field on the view.
        await api.Delete($"DataView/MasterFieIdRemove/{fields[0].GetProperty("id").GetInt32()}");
        Assert.Equal(1, (await api.Get($"DataView/DataViewField/{id}")).GetProperty("data").GetArrayLength());

        await api.Delete($"DataView/Master/{id}");
        // After the delete the read answers with null data rather than an error.
        Assert.Equal(JsonValueKind.Null, (await api.Get($"DataView/Master/{id}")).GetProperty("data").ValueKind);
    }

    [Fact]
    public async Task PageFiltersByConditionAndCountsAllMatches()
    {
        await SaveView(api, "paged view a");
        await SaveView(api, "paged view b");
        // Both views carry Number 7 and a name containing paged view, so the condition matches
        // exactly these two.
        var condition = JsonSerializer.Serialize(new { name = "paged view", number = 7 });

        // Page 2 at one row per page holds the second match, while count still reports both
        // matches.
        var page = (await api.Post("DataView/Master/PaginaList", new { page = 2, rows = 1, conditionJson = condition })).GetProperty("data");

        Assert.Equal(2, page.GetProperty("count").GetInt32());
        // Newest change first, so the second page holds the first view saved.
        Assert.Equal("paged view a", page.GetProperty("data")[0].GetProperty("name").GetString());
    }

    [Fact]
    public async Task ColumnsOfTheSqlOnItsSource()
    {
        var dsId = await DataSourceTests.SaveSource(api, "columns source");
        // The alias total replaces amount in the names the route returns.
        var columns = await api.Post("DataView/Master/FieIdList", new { dsId, sSource = "SELECT region, amount AS total FROM sales" });
        Assert.Equal(new[] { "region", "total" }, columns.GetProperty("data").EnumerateArray().Select(c => c.GetString()));
    }

    [Fact]
    public async Task ViewThatATemplateUsesIsNotDeleted()
    {
        var id = await SaveView(api, "used view");
        // The template names the view through mainId, which is what blocks the delete below.
        await api.Post("Drtemplate/SaveForm", new { templateName = "uses view", mainId = id });

        var result = await api.Delete($"DataView/Master/{id}");

        Assert.Equal(1, result.GetProperty("code").GetInt32());
        Assert.Equal("被使用视图无法删除", result.GetProperty("msg").GetString());
        // The view is still readable, so the refused delete removed nothing.
        Assert.Equal(id, (await api.Get($"DataView/Master/{id}")).GetProperty("data").GetProperty("id").GetInt32());
        // Id 0 matches no view, and that delete fails with status 500 rather than an errors
        // envelope.
        Assert.Equal(500, await api.Status(HttpMethod.Delete, "DataView/Master/0"));
    }

    [Fact]
    public async Task SubDataIsSavedReadByIdAndByViewsListedAndDeleted()
    {
        // pId 41 and joinId 42 need not be real views; the relation is stored as given.
        await api.Post("DataView/SubData/SaveForm", new { name = "sales relation", pId = 41, joinId = 42, field = "region" });
        var relation = (await api.Get("DataView/SubData/41/42")).GetProperty("data");
        var id = relation.GetProperty("id").GetInt32();
        Assert.Equal("sales relation", relation.GetProperty("name").GetString());
        // The reversed pair finds nothing, since lookups keep the order of the two ids.
        Assert.Equal(JsonValueKind.Null, (await api.Get("DataView/SubData/42/41")).GetProperty("data").ValueKind);
        Assert.Equal("region", (await api.Get($"DataView/SubData/{id}")).GetProperty("data").GetProperty("field").GetString());
        Assert.Contains((await api.Get("DataView/SubData/List")).GetProperty("data").EnumerateArray(), r => r.GetProperty("id").GetInt32() == id);

        await api.Delete($"DataView/SubData/{id}");
        Assert.Equal(JsonValueKind.Null, (await api.Get($"DataView/SubData/{id}")).GetProperty("data").ValueKind);
    }
}
