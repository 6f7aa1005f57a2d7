/*
 * Exercises the template endpoints through the shared API host. Templates, their slave links,
 * fields, sheets and data instances are saved, read back, paged and deleted, and each reply is
 * checked through its code, msg and data properties. SaveForm's reply is not read, so SaveTemplate
 * finds the saved row again by name through PaginaList. Names and parent ids differ from test to
 * test, so a filter by name or pId matches only the rows that test made.
 */
using System.Text.Json;

namespace BusinessIntelligence.Tests;

[Collection("api")]
public class TemplateTests(ApiFactory api)
{
    /// <summary>Saves a template and gives it as read back, found by its name.</summary>
    public static async Task<JsonElement> SaveTemplate(ApiFactory api, object model, string name)
    {
        await api.Post("Drtemplate/SaveForm", model);
        // The filter travels as a JSON string inside conditionJson, not as a nested object.
        var condition = JsonSerializer.Serialize(new { templateName = name });
        var page = await api.Post("Drtemplate/PaginaList", new { page = 1, rows = 10, conditionJson = condition });
        // The reply nests twice: the outer data is the page, and its own data array holds the
        // rows. Index 0 is taken, so the name should match only the row just saved.
        return page.GetProperty("data").GetProperty("data")[0];
    }

    [Fact]
    public async Task TemplateIsSavedReadPagedDeletedAndHasItsSlave()
    {
        var template = await SaveTemplate(api, new { templateName = "fill main", templateType = "report", printData = "layout" }, "fill main");
        var id = template.GetProperty("id").GetInt32();
        // The slave points at the main template through pId, and the two column names tie main
        // rows to slave rows.
        var slave = await SaveTemplate(api, new { templateName = "fill slave", pId = id, mainOnIdName = "id", slaveOnIdName = "mainId" }, "fill slave");

        Assert.Equal("layout", (await api.Get($"Drtemplate/{id}")).GetProperty("data").GetProperty("printData").GetString());
        // The slave endpoint is keyed by the main template's id, not by the slave's own id.
        var found = (await api.Get($"Drtemplate/Slave/{id}")).GetProperty("data");
        Assert.Equal(slave.GetProperty("id").GetInt32(), found.GetProperty("id").GetInt32());
        Assert.Equal("mainId", found.GetProperty("slaveOnIdName").GetString());

        // Two delete routes are used: the main template by route id, and the slave through Remove
        // with a query id.
        await api.Delete($"Drtemplate/{id}");
        await api.Delete($"Drtemplate/Remove?id={slave.GetProperty("id").GetInt32()}");
        // After deletion the reads still succeed, with data null rather than an error status.
        Assert.Equal(JsonValueKind.Null, (await api.Get($"Drtemplate/{id}")).GetProperty("data").ValueKind);
        Assert.Equal(JsonValueKind.Null, (await api.Get($"Drtemplate/Slave/{id}")).GetProperty("data").ValueKind);
    }

    [Fact]
    public async Task SaveInsertsAtIdZeroAndUpdatesOtherwiseStampingDates()
    {
        // No id is sent, so the row is inserted, and createDate and modifyDate are expected to be
        // equal within one second.
        var created = await SaveTemplate(api, new { templateName = "stamped" }, "stamped");
        var id = created.GetProperty("id").GetInt32();
        Assert.NotEqual(JsonValueKind.Null, created.GetProperty("createDate").ValueKind);
        Assert.Equal(created.GetProperty("createDate").GetDateTime(), created.GetProperty("modifyDate").GetDateTime(), TimeSpan.FromSeconds(1));

        // Sending the id makes SaveForm update the row; createDate is sent back and must stay as
        // it was, while modifyDate must move later.
        await api.Post("Drtemplate/SaveForm", new { id, templateName = "stamped", templateType = "changed", createDate = created.GetProperty("createDate").GetDateTime() });
        var updated = (await api.Get($"Drtemplate/{id}")).GetProperty("data");

        Assert.Equal("changed", updated.GetProperty("templateType").GetString());
        Assert.Equal(created.GetProperty("createDate").GetDateTime(), updated.GetProperty("createDate").GetDateTime());
        Assert.True(updated.GetProperty("modifyDate").GetDateTime() > created.GetProperty("modifyDate").GetDateTime());
    }

    [Fact]
    public async Task PageFiltersTogetherAndPagesByRows()
    {
        // Two templates get "sum" and the third "avg", so a sum filter should find two.
        foreach (var n in new[] { 1, 2, 3 })
            await api.Post("Drtemplate/SaveForm", new { templateName = $"filtered {n}", templateType = "fill", statisticType = n == 3 ? "avg" : "sum" });
        // "filtered" matches part of each name. The expected count of 2 shows that the empty
        // createUserId does not narrow the result.
        var condition = JsonSerializer.Serialize(new { templateName = "filtered", templateType = "fill", statisticType = "sum", createUserId = "" });

        var first = (await api.Post("Drtemplate/PaginaList", new { page = 1, rows = 1, conditionJson = condition })).GetProperty("data");
        var second = (await api.Post("Drtemplate/PaginaList", new { page = 2, rows = 1, conditionJson = condition })).GetProperty("data");

        // count is the total of matching rows, 2, while rows = 1 gives one row per page. "filtered
        // 2" on page 1 and "filtered 1" on page 2 put the later-saved row first.
        Assert.Equal(2, first.GetProperty("count").GetInt32());
        Assert.Equal("filtered 2", first.GetProperty("data")[0].GetProperty("templateName").GetString());
        Assert.Equal("filtered 1", second.GetProperty("data")[0].GetProperty("templateName").GetString());
    }

    [Fact]
    public async Task RemoveOfAnUnknownIdFails()
    {
        // Deleting an id with no row gives HTTP 500 instead of a reply carrying a nonzero code.
        Assert.Equal(500, await api.Status(HttpMethod.Delete, "Drtemplate/999999"));
        Assert.Equal(500, await api.Status(HttpMethod.Delete, "Drtemplate/FieId/999999"));
    }

    [Fact]
    public async Task FieldsAreSavedOneAndManyListedAndDeleted()
    {
        await api.Post("Drtemplate/FieId/SubmitForm", new { pId = 61, dataTableField = "amount", sumFlag = 1 });
        // SubmitForm saves one field and SubmitForms a list. The pId 62 row must not appear in the
        // list for 61.
        await api.Post("Drtemplate/FieId/SubmitForms", new[] { new { pId = 61, dataTableField = "region" }, new { pId = 62, dataTableField = "other" } });

        var fields = (await api.Get("Drtemplate/FieIdList/61")).GetProperty("data");
        // The expected order is the save order, amount before region.
        Assert.Equal(new[] { "amount", "region" }, fields.EnumerateArray().Select(f => f.GetProperty("dataTableField").GetString()));

        var removed = await api.Delete($"Drtemplate/FieId/{fields[0].GetProperty("id").GetInt32()}");
        // Delete puts the number of removed rows in data, 1 here.
        Assert.Equal(1, removed.GetProperty("data").GetInt32());
        Assert.Equal(1, (await api.Get("Drtemplate/FieIdList/61")).GetProperty("data").GetArrayLength());
    }

    [Fact]
    public async Task CheckFormatGivesTheSampleOrErrors()
    {
        // The format code goes in the route with no body. N2 gives the sample "0.00", the same
        // text as .NET's N2 formatting of zero.
        var good = await api.Post("Drtemplate/FieId/CheckFormat/N2", null);
        Assert.Equal("0.00", good.GetProperty("data").GetString());
        // X2 is expected to fail within the reply, with code 1, rather than as an HTTP error.
        var bad = await api.Post("Drtemplate/FieId/CheckFormat/X2", null);
        Assert.Equal(1, bad.GetProperty("code").GetInt32());
    }

    [Fact]
    public async Task SheetIsSavedAndReadByItsTemplateButNotWithoutOne()
    {
        // A sheet is keyed by its template id, pId 71, and read back by that id with its content
        // unchanged.
        await api.Post("DrtemplateSheet/SaveForm", new { pId = 71, content = "{\"cells\":[1,2]}" });
        Assert.Equal("{\"cells\":[1,2]}", (await api.Get("DrtemplateSheet/71")).GetProperty("data").GetProperty("content").GetString());

        // pId 0 counts as having no template: the save is refused with code 1 and a fixed msg, and
        // nothing can be read for 0 afterwards.
        var refused = await api.Post("DrtemplateSheet/SaveForm", new { pId = 0, content = "orphan" });
        Assert.Equal("数据不合法", refused.GetProperty("msg").GetString());
        Assert.Equal(1, refused.GetProperty("code").GetInt32());
        Assert.Equal(JsonValueKind.Null, (await api.Get("DrtemplateSheet/0")).GetProperty("data").ValueKind);
    }

    [Fact]
    public async Task InstancesAreSavedReadPagedListedAndDeleted()
    {
        // Only the first instance gets createUserName, so the paging filter below should find it
        // alone.
        await api.Post("DrtemplateData/SaveForm", new { pId = 81, fullName = "January", createUserName = "ann" });
        await api.Post("DrtemplateData/SaveForm", new { pId = 82, fullName = "February" });

        // SelectList by pid gives items with id and name, where name holds the saved fullName.
        var byTemplate = (await api.Get("DrtemplateData/SelectList?pid=81")).GetProperty("data");
        Assert.Equal("January", byTemplate.EnumerateArray().Single().GetProperty("name").GetString());
        var id = byTemplate[0].GetProperty("id").GetInt32();
        Assert.Equal(81, (await api.Get($"DrtemplateData/{id}")).GetProperty("data").GetProperty("pId").GetInt32());
        // "an" finds the creator "ann", so the creator filter matches part of the name.
        var page = (await api.Post("DrtemplateData/PaginaList", new { page = 1, rows = 5, conditionJson = "{\"createUserName\":\"an\"}" })).GetProperty("data");
        Assert.Equal(id, page.GetProperty("data").EnumerateArray().Single().GetProperty("id").GetInt32());
        // SelectDataList on the template controller lists instances across templates, so the pId
        // 82 row appears there too.
        var all = (await api.Get("Drtemplate/SelectDataList")).GetProperty("data");
        Assert.Contains(all.EnumerateArray(), i => i.GetProperty("name").GetString() == "February");

        await api.Delete($"DrtemplateData/{id}");
        // A deleted instance reads back as null data, not as an error.
        Assert.Equal(JsonValueKind.Null, (await api.Get($"DrtemplateData/{id}")).GetProperty("data").ValueKind);
    }
}
