/*
 * Lists the kinds of target an authorization can apply to, numbered 1 to 7, each carrying a
 * Description attribute with its display label.
 */
using System.ComponentModel;

namespace BusinessIntelligence.Models
{
    public enum AuthorizeTypeEnum
    {
        [Description("部门")]
        Department = 1,//部门
        [Description("角色")]
        Role = 2,
        [Description("岗位")]
        Post = 3,
        [Description("职位")]
        Job = 4,
        [Description("工作组")]
        UserGroup = 5,
        [Description("组织")]
        Organize = 6,
        [Description("用户")]
        User = 7,
    }
}
