/*
 * Contract implemented by DataConfigureService: list saved connection settings, read one by key or
 * the first row, read a connection string, delete, and save.
 */
using BusinessIntelligence.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BusinessIntelligence.DataSource
{
    public interface IDataConfigureService
    {
        Task<List<ConnConfigModel>> DataConfigureList();
        Task<int> Remove(int id);
        Task<int> SaveForm(ConnConfigModel model);
        Task<string?> GetConnectionString();
        Task<ConnConfigModel?> GetEntity(int id);
        Task<ConnConfigModel?> GetEntity();
    }
}
