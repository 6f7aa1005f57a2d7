/*
 * Serves an HTTP GET at the List route that returns every data configuration record, read without
 * change tracking, in the Data field of a ResultValue.
 */
using BusinessIntelligence.Api;
using BusinessIntelligence.DataSource;
using Jalrano;
using Microsoft.AspNetCore.Mvc;

using Microsoft.EntityFrameworkCore;

namespace BusinessIntelligence.Application.Api
{
    public class DataConfigureController : BaseBIController
    {
        private readonly DataConfigureService dataConfigureService;

        public DataConfigureController(DataConfigureService dataConfigureService)
        {
            this.dataConfigureService = dataConfigureService;
        }

        [HttpGet("List")]
        public async Task<ResultValue> List()
        {
            var result = ResultValue.Current;
            // AsNoTracking suits a read-only listing, since the entities are serialized and never
            // saved.
            result.Data = await dataConfigureService.Find().AsNoTracking().ToListAsync();
            return result;
        }
    }
}
