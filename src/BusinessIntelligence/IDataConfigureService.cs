/*
 * Declares operations to read, list, save and remove connection configuration records and to
 * resolve a connection string; GetEntity comes with and without an id.
 */
using BusinessIntelligence.Models;

namespace BusinessIntelligence
{
    /// <summary>
    /// bi报表_数据连接信息
    /// </summary>
    public interface IDataConfigureService
    {

        Task<ConnConfigModel> GetEntity(int id);

        Task<ConnConfigModel> GetEntity();

        Task<string> GetConnectionString();

        Task<List<ConnConfigModel>> DataConfigureList();

        Task<int> SaveForm(ConnConfigModel model);

        Task<int> Remove(int id);

    }
}
