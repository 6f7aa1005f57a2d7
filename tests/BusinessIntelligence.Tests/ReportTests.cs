/*
 * Tests the report routes: a template of a type other than 0 reports its print data, its
 * sub-template's id and key name, and columns from its field rows, while a master data report runs
 * the view's SQL and returns rows, total count and columns, paged and filtered by condition.
 */
namespace BusinessIntelligence.Tests;

[Collection("api")]
public class ReportTests(ApiFactory api)
{
    [Fact]
    public async Task TemplateOfAnotherTypeGivesPrintDataSlaveKeysAndColumns()
    {
        var main = await TemplateTests.SaveTemplate(api, new { templateName = "print main", type = 1, printData = "print me" }, "print main");
        var id = main.GetProperty("id").GetInt32();
        // The sub-template is linked to the main one by pId, and the report finds it through that
        // link.
        var slave = await TemplateTests.SaveTemplate(api, new { templateName = "print slave", pId = id, type = 1, mainOnIdName = "id", slaveOnIdName = "orderId" }, "print slave");
        // Both field rows belong to the main template; price has no display text, so its column
        // label falls back to the field name.
        await api.Post("Drtemplate/FieId/SubmitForms", new[] { new { pId = id, dataTableField = "qty", displays = "Quantity", filter = "eq" }, new { pId = id, dataTableField = "price", displays = "", filter = "" } });

        var report = (await api.Get($"Report/{id}")).GetProperty("data");

        Assert.Equal("print me", report.GetProperty("printData").GetString());
        Assert.Equal(slave.GetProperty("id").GetInt32(), report.GetProperty("slaveId").GetInt32());
        Assert.Equal("orderId", report.GetProperty("slaveOnIdName").GetString());
        Assert.Equal(new[] { "Quantity", "price" }, report.GetProperty("tableColumn").EnumerateArray().Select(c => c.GetProperty("label").GetString()));
        // An id with no template fails with status 500 rather than an errors envelope.
        Assert.Equal(500, await api.Status(HttpMethod.Get, "Report/999999"));
    }

    [Fact]
    public async Task MasterDataGivesTheRowsCountAndColumnsOfTheView()
    {
        // WHERE amount > 6 keeps two of the three sales rows, 10.50 and 20.25, so the expected
        // count is 2.
        var id = await DataViewTests.SaveView(api, "report view", "SELECT id, region, amount FROM sales WHERE amount > 6");
        // Another view, with a field of its own that the report of the first must not list.
        await api.Post("DataView/Master/SaveForm", new { name = "other report view", sSource = "SELECT region FROM sales", dataList = new[] { new { dataTableField = "region", displays = "Kunde" } } });

        // An empty body leaves paging, sort and condition at their defaults.
        var report = (await api.Post($"Report/masterData/{id}", new { })).GetProperty("data");

        Assert.Equal(2, report.GetProperty("totalCount").GetInt32());
        Assert.Equal(new[] { 10.50m, 20.25m }, report.GetProperty("dataList").EnumerateArray().Select(r => r.GetProperty("amount").GetDecimal()));
        // Only the first view's fields give columns, region labelled Region and amount falling
        // back to its field name; the other view's Kunde does not appear.
        Assert.Equal(new[] { "Region", "amount" }, report.GetProperty("tableColumn").EnumerateArray().Select(c => c.GetProperty("label").GetString()));

        // Ordered by id, page 2 of one row holds the second row, amount 20.25, while the total
        // stays 2.
        var paged = (await api.Post($"Report/masterData/{id}", new { page = 2, rows = 1, sidx = "id" })).GetProperty("data");
        Assert.Equal(2, paged.GetProperty("totalCount").GetInt32());
        Assert.Equal(20.25m, paged.GetProperty("dataList").EnumerateArray().Single().GetProperty("amount").GetDecimal());
        // The condition keeps only the north row of the view's two, so both the count and the rows
        // shrink to one.
        var filtered = (await api.Post($"Report/masterData/{id}", new { conditionJson = "{\"region\":\"north\"}" })).GetProperty("data");
        Assert.Equal(1, filtered.GetProperty("totalCount").GetInt32());
        Assert.Equal(10.50m, filtered.GetProperty("dataList").EnumerateArray().Single().GetProperty("amount").GetDecimal());
    }
}
