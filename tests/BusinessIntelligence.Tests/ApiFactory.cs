/*
 * Starts the service in memory against a local MariaDB server for the API tests, with one instance
 * shared by every test class in the api collection. The databases are reset once, when that
 * instance is built, so data saved by earlier tests stays for later ones.
 */
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using MySqlConnector;

namespace BusinessIntelligence.Tests;

/// <summary>
/// The service as Program starts it, on its own MariaDB database bi_test (made afresh), with a
/// report data source database bi_source holding a table sales whose summed column is DECIMAL.
/// </summary>
public class ApiFactory : WebApplicationFactory<Program>
{
    public const string Server = "Server=127.0.0.1;Port=3306;User ID=bi;Password=bi";

    /// <summary>
    /// Runs before the host first starts, so bi_test is dropped and the service's EnsureCreated
    /// makes it afresh; bi_source is rebuilt with three sales rows of amounts 10.50, 20.25 and
    /// 5.00.
    /// </summary>
    public ApiFactory()
    {
        Execute("DROP DATABASE IF EXISTS bi_test; DROP DATABASE IF EXISTS bi_source; CREATE DATABASE bi_source;"
            + "CREATE TABLE bi_source.sales(id INT PRIMARY KEY, region VARCHAR(20), amount DECIMAL(10,2));"
            + "INSERT INTO bi_source.sales VALUES (1,'north',10.50),(2,'south',20.25),(3,'east',5.00);");
    }

    public static void Execute(string sql)
    {
        using var conn = new MySqlConnection(Server);
        conn.Open();
        using var cmd = new MySqlCommand(sql, conn);
        cmd.ExecuteNonQuery();
    }

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        // Overrides the ConnectionStrings:DefaultConnection setting so the host's configuration
        // names bi_test on the test server.
        builder.UseSetting("ConnectionStrings:DefaultConnection", Server + ";Database=bi_test");
    }

    public async Task<JsonElement> Send(HttpMethod method, string path, object? body = null)
    {
        // Every path is relative to the /api/bi/ route prefix.
        var request = new HttpRequestMessage(method, "/api/bi/" + path);
        if (body != null)
            request.Content = JsonContent.Create(body);
        var response = await CreateClient().SendAsync(request);
        // Throws on any status outside 2xx, so a route expected to fail with 500 has to be checked
        // through Status instead.
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync<JsonElement>();
    }

    public Task<JsonElement> Get(string path) => Send(HttpMethod.Get, path);

    public Task<JsonElement> Post(string path, object? body) => Send(HttpMethod.Post, path, body);

    public Task<JsonElement> Delete(string path) => Send(HttpMethod.Delete, path);

    /// <summary>
    /// Sends no body and gives the raw status code without throwing, for routes that are meant to
    /// fail.
    /// </summary>
    public async Task<int> Status(HttpMethod method, string path)
        => (int)(await CreateClient().SendAsync(new HttpRequestMessage(method, "/api/bi/" + path))).StatusCode;
}

[CollectionDefinition("api")]
public class ApiCollection : ICollectionFixture<ApiFactory>
{
}
