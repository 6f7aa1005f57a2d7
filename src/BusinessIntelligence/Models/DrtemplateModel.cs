/*
 * Receives a template as posted and copies it, property by property, into a new DrtemplateEntity.
 */
using BusinessIntelligence.Entity;

namespace BusinessIntelligence.Models
{
    /// <summary>
    /// 填报模板保存模型；ToEntity 给出模板记录
    /// </summary>
    public class DrtemplateModel
    {
        /// <summary>
        /// A template posted without an id carries 0 here; the same Id is passed on to the entity
        /// unchanged.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// The audit values come from the client as sent; ToEntity passes them on and fills none of
        /// them itself.
        /// </summary>
        public DateTime? CreateDate { get; set; }
        public string? CreateUserId { get; set; }
        public string? CreateUserName { get; set; }
        public DateTime? ModifyDate { get; set; }
        public string? ModifyUserId { get; set; }
        public string? ModifyUserName { get; set; }
        public string? TemplateName { get; set; }
        public string? TemplateType { get; set; }
        public string? StatisticType { get; set; }
        /// <summary>
        /// Null means the template names no view; a view named here cannot be deleted while the
        /// template exists, as the tests check.
        /// </summary>
        public int? MainId { get; set; }
        public int Type { get; set; }
        public string? DefaultSort { get; set; }
        public string? PrintData { get; set; }
        /// <summary>
        /// Left at 0 for a top-level template; a sub-template carries its parent's Id, which is how
        /// SlaveEntity finds it.
        /// </summary>
        public int PId { get; set; }
        public string? MainOnIdName { get; set; }
        public string? SlaveOnIdName { get; set; }

        /// <summary>
        /// Every entity property has a counterpart here, so a property added to DrtemplateEntity
        /// must be copied here too, or it is saved with its default value.
        /// </summary>
        public DrtemplateEntity ToEntity()
        {
            return new DrtemplateEntity()
            {
                Id = this.Id,
                CreateDate = this.CreateDate,
                CreateUserId = this.CreateUserId,
                CreateUserName = this.CreateUserName,
                ModifyDate = this.ModifyDate,
                ModifyUserId = this.ModifyUserId,
                ModifyUserName = this.ModifyUserName,
                TemplateName = this.TemplateName,
                TemplateType = this.TemplateType,
                StatisticType = this.StatisticType,
                MainId = this.MainId,
                Type = this.Type,
                DefaultSort = this.DefaultSort,
                PrintData = this.PrintData,
                PId = this.PId,
                MainOnIdName = this.MainOnIdName,
                SlaveOnIdName = this.SlaveOnIdName,
            };
        }
    }
}
