using BusinessIntelligence.Entity;
using Jalrano;
using Microsoft.EntityFrameworkCore;

namespace BusinessIntelligence;

/// <summary>
/// EF Core context for the service's own tables; which provider backs it is decided by the
/// registration in Startup.
/// </summary>
public class BusDbContext : AppDbContext<BusDbContext>
{
    /// <summary>
    /// The options arrive from AddDbContext, already bound to MySQL or SQL Server according to
    /// DBType.
    /// </summary>
    public BusDbContext(DbContextOptions<BusDbContext> options) : base(options)
    {

    }

    /// <summary>
    /// 数据源配置信息表
    /// </summary>
    private DbSet<DataConfigureEntity> DataConfigureEntity { get; set; }
    /// <summary>
    /// 填充模板主表配置
    /// </summary>
    private DbSet<DrtemplateEntity> DrtemplateEntity { get; set; }
    /// <summary>
    /// 字段配置
    /// </summary>
    private DbSet<FieldEntity> FieldEntity { get; set; }

    /// <summary>
    /// 视图soure字段配置
    /// </summary>
    private DbSet<DataViewFieldEntity> DataViewFieldEntity { get; set; }
    /// <summary>
    /// 主数据表
    /// </summary>
    public DbSet<MasterDataViewEntity> MasterDataViewEntity { get; set; }
    /// <summary>
    /// 主数据 关联关系表
    /// </summary>
    public DbSet<DataViewRelatEntity> DataViewRelatEntity { get; set; }
    /// <summary>
    /// 模板配置表
    /// </summary>
    private DbSet<DrtemplateSheetEntity> DrtemplateSheetEntity { get; set; }
    /// <summary>
    /// 填报实例
    /// </summary>
    private DbSet<DrtemplateDataEntity> DrtemplateDataEntity { get; set; }
}
