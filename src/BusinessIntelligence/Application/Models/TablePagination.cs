namespace BusinessIntelligence.Application.Models
{
    /// <summary>
    /// 分页参数模型
    /// </summary>
    public class TablePagination
    {
        /// <summary>
        /// 当前页
        /// </summary>
        public int Page { get; set; } = 1;

        /// <summary>
        ///排序字段
        /// </summary>
        public string? Sidx { get; set; } 

        /// <summary>
        /// 排序方式
        /// </summary>
        public string? Sord { get; set; }   

        /// <summary>
        ///每页数
        /// </summary>
        public int Rows { get; set; } = 10;

        /// <summary>
        /// 查询条件
        /// </summary>
        public string? ConditionJson { get; set; }
    }
}
