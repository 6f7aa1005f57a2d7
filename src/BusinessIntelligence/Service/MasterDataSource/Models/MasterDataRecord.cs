/*
 * Carries one master data view and its field rows in a single request shape, then splits them into
 * separate entities for storage by copying property values one by one.
 */
using BusinessIntelligence.Entity;

namespace BusinessIntelligence.Service.MasterDataSource.Models;

/// <summary>
/// Request model for one master data view plus its field rows; ToEntity gives the view record and
/// ToFieldList gives the field records.
/// </summary>
public record MasterDataRecord
{
    #region 大数据平台

    public int Id { get; set; }
    public DateTime? CreateDate { get; set; }
    public string CreateUserId { get; set; }

    public string CreateUserName { get; set; }

    public DateTime? ModifyDate { get; set; }
    public string ModifyUserId { get; set; }
    public string ModifyUserName { get; set; }
    public string Name { get; set; }
    public string SSource { get; set; }
    public string Field { get; set; }
    public string Cells { get; set; }

    public int Number { get; set; }
    public string StatisticType { get; set; }
    public int DsId { get; set; }
    public string DsName { get; set; }
    public List<MasterFieldRecord> DataList { get; set; }
  
    #endregion


    /// <summary>
    /// Builds the view entity from this record's scalar properties. DataList is left out because
    /// its rows become separate entities through ToFieldList.
    /// </summary>
    public MasterDataViewEntity ToEntity()
    {
        return new MasterDataViewEntity()
        {
              StatisticType= this.StatisticType ,
              DsName= this.DsName,
              Id= this.Id ,
              Name= this.Name ,
              ModifyDate =this.ModifyDate,
              ModifyUserId= this.ModifyUserId ,
              ModifyUserName= this.ModifyUserName ,
              CreateUserId= this.CreateUserId ,
              CreateDate =this.CreateDate,
              CreateUserName= this.CreateUserName,
              SSource = this.SSource,
              DsId = this.DsId,
              Field= this.Field,
              Number= this.Number ,
        };
    }

    /// <summary>
    /// A missing DataList gives null rather than an empty list, so callers must check before
    /// iterating.
    /// </summary>
    public List<DataViewFieldEntity> ToFieldList()
    {
        if (DataList == null)
            return null;
        // Each field row maps to one field entity, in the same order. Rows with Id 0 are saved as
        // new by SaveForm. PId is taken as sent and is not set from this record's Id. Entity
        // properties not listed here keep their defaults.
        return DataList.Select(s => new DataViewFieldEntity()
        {
            Id = s.Id,
            PId = s.PId,
            SortCode = s.SortCode,
            CreateDate = s.CreateDate,
            CreateUserId = s.CreateUserId,
            CreateUserName = s.CreateUserName,
            ModifyDate = s.ModifyDate,
            ModifyUserId = s.ModifyUserId,
            ModifyUserName = s.ModifyUserName,
            Formula = s.Formula,
            DataTableField =s.DataTableField,
            Displays=s.Displays
            

        }).ToList();
    }
}
