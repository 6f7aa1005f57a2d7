/*
 * Provides HTTP endpoints for fill-in template configuration: the template main record, its slave
 * lookup, a list of filled instances, paging, and the template's field records. Each action
 * delegates to DrtemplateApplication and wraps the outcome in a ResultValue from
 * ResultValue.Current. The only endpoint with its own logic checks a number format string locally,
 * without calling the application layer.
 */
using BusinessIntelligence;
using BusinessIntelligence.Application;
using BusinessIntelligence.Entity;
using BusinessIntelligence.Models;
using Jalrano;
using Jalrano.Models;
using BusinessIntelligence.Api;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
namespace BusIntelligen.Host.Areas.Api;

/// <summary>
/// 智能填报配置
/// </summary>
public class DrtemplateController : BaseBIController
{
	/// <summary>
	/// Shared application service for every action.
	/// </summary>
	private readonly DrtemplateApplication templateapp;
	public DrtemplateController(DrtemplateApplication templateapp)
	{
		this.templateapp = templateapp;
	}


	#region 主表

	/// <summary>
	///填报模板配置主表配置
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	[HttpGet("{id}")]
	public async Task<ResultValue> GetEntity(int id)
	{
		ResultValue result = ResultValue.Current;
		result.Data = await templateapp.GetEntity(id);
		return result;
	}

	/// <summary>
	/// 删除填报模板配置
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	[HttpDelete("{id}")]
	public async Task<ResultValue> Delete(int id)
	{
		ResultValue result = ResultValue.Current;
		// Removal result is discarded; the caller sees only the default result.
		await templateapp.Remove(id);
		return result;
	}
	/// <summary>
	/// 获取对应子表主表
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	[HttpGet("Slave/{id}")]
	public async Task<ResultValue> Slave(int id)
	{
		ResultValue result = ResultValue.Current;
		result.Data = await templateapp.SlaveEntity(id);
		return result;
	}

	/// <summary>
	/// 获取填报实例列表
	/// </summary>
	/// <returns></returns>
	[HttpGet("SelectDataList")]
	public async Task<ResultValue> SelectDataList()
	{
		ResultValue result = ResultValue.Current;
		// Data comes from DataListSelectSimple, a simplified list of filled instances.
		result.Data = await templateapp.DataListSelectSimple();
		return result;
	}

	/// <summary>
	///填报模板配置主表配置保存
	/// </summary>
	/// <param name="model"></param>
	/// <returns></returns>
	[HttpPost("SaveForm")]
	public async Task<ResultValue> SaveForm(DrtemplateModel model)
	{
		ResultValue result = ResultValue.Current;
		await templateapp.SaveForm(model);
		return result;
	}


	/// <summary>
	///填报模板配置主表配置分页
	/// </summary>
	/// <param name="pagination"></param>
	/// <returns></returns>
	[HttpPost("PaginaList")]
	public async Task<ResultValue> GetPaginaList(Pagination pagination)
	{
		ResultValue result = ResultValue.Current;
		result.Data = await templateapp.GetPaginaList(pagination);
		return result;
	}



	/// <summary>
	/// 删除填报模板配置
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	[HttpDelete("Remove")]
	public async Task<ResultValue> RemoveRange(int id)
	{
		ResultValue result = ResultValue.Current;
		// Despite the route name, a single id (bound from the query string) is removed through the
		// same Remove call used by Delete.
		await templateapp.Remove(id);
		return result;
	}

	#endregion

	#region 字段
	/// <summary>
	///填报模板配置主表配置
	/// </summary>
	/// <param name="entity"></param>
	/// <returns></returns>
	[HttpPost("FieId/SubmitForm")]
	public async Task<ResultValue> FieldSubmitForm(FieldEntity entity)
	{
		ResultValue result = ResultValue.Current;
		await templateapp.FieldSaveForm(entity);
		return result;
	}
	/// <summary>
	///填报模板配置主表配置
	/// </summary>
	/// <param name="entities"></param>
	/// <returns></returns>
	[HttpPost("FieId/SubmitForms")]
	public async Task<ResultValue> FieldSubmitForm(List<FieldEntity> entities)
	{
		// Overload taking a list, so a whole batch of fields goes to FieldSaveForms in one call.
		ResultValue result = ResultValue.Current;
		await templateapp.FieldSaveForms(entities);
		return result;
	}

	/// <summary>
	/// 验证格式化
	/// </summary>
	/// <param name="format"></param>
	/// <returns></returns>
	[HttpPost("FieId/CheckFormat/{format}")]
	public ResultValue FieldCheckFormat(string format)
	{
		ResultValue result = ResultValue.Current;
		try
		{
			// The format is tried on a decimal zero, so only the format string's validity matters.
			// An invalid format makes ToString throw FormatException, which ends in the catch. A
			// custom format like "0.00" returns zero with two decimals, using the current
			// culture's decimal separator.
			decimal d = 0.000000m;
			result.Data = d.ToString(format);
		}
		catch
		{
			// Only the code marks the failure; Msg and Data are left as they were.
			result.Code = CodeStatus.errors;
		}
		return result;
	}

	/// <summary>
	///获取填报模板字段列表
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	[HttpGet("FieIdList/{id}")]
	public async Task<ResultValue> GetFieldList(int id)
	{
		ResultValue result = ResultValue.Current;
		result.Data = await templateapp.FieldList(id);
		return result;
	}
	/// <summary>
	/// 删除填报模板配置表字段记录
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>

	[HttpDelete("FieId/{id}")]
	public async Task<ResultValue> FieldRemove(int id)
	{
		ResultValue result = ResultValue.Current;
		// Unlike template removal, the value returned by FieldRemove is passed back in Data.
		result.Data = await templateapp.FieldRemove(id);
		return result;
	}

	#endregion
}
