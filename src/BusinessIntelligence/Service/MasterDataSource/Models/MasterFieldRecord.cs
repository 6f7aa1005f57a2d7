/*
 * Plain data shape with no behaviour, holding creation and modification stamps with nullable
 * dates, plus DataTableField, Displays, Formula, SortCode and PId values.
 */
using System;

namespace BusinessIntelligence.Service.MasterDataSource.Models
{
    /// <summary>
    /// As a record, two instances compare equal when all property values match.
    /// </summary>
    public record MasterFieldRecord
    {
        public int Id { get; set; }

        public DateTime? CreateDate { get; set; }

        public string CreateUserId { get; set; }

        public string CreateUserName { get; set; }

        public DateTime? ModifyDate { get; set; }

        public string ModifyUserId { get; set; }

        public string ModifyUserName { get; set; }

        public string DataTableField { get; set; }

        public string Displays { get; set; }

        public string Formula { get; set; }

        public int SortCode { get; set; }

        public int PId { get; set; }
    }
}
