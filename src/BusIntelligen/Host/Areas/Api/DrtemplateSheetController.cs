using BusinessIntelligence;
using BusinessIntelligence.Application;
using BusinessIntelligence.Models;
using Jalrano;
using Jalrano.Models;
using BusinessIntelligence.Api;
using Microsoft.AspNetCore.Mvc;
namespace BusIntelligen.Host.Areas.Api;

/// <summary>
/// 填报配置表
/// </summary>
public class DrtemplateSheetController : BaseBIController
{
	private readonly DrtemplateApplication templateapp;
	public DrtemplateSheetController(DrtemplateApplication templateapp)
	{
		this.templateapp = templateapp;
	}

	#region 子表sheet配置

	/// <summary>
	///获取填报子工作表配置
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	[HttpGet("{id}")]
	public async Task<ResultValue> SheetGetEntity(int id)
	{
		ResultValue result = ResultValue.Current;
		// The id here is the parent template id, not the sheet's own id.
		result.Data = await templateapp.SheetGetEntityByParentId(id);
		return result;
	}

	/// <summary>
	///智能填报子工作表配置
	/// </summary>
	/// <param name="model"></param>
	/// <returns></returns>
	[HttpPost("SaveForm")]
	public async Task<ResultValue> SheetSaveForm(DrtemplateSheetModel model)
	{
		ResultValue result = ResultValue.Current;
		// A sheet must belong to a parent template, so a PId of zero is answered with an error and a
		// message, and nothing is saved.
		if (model.PId == 0)
		{
			result.Code = CodeStatus.errors;
			result.Msg = "数据不合法";
			return result;
		}
		await templateapp.SheetSaveForm(model);
		return result;
	}
	#endregion
}
