using Microsoft.AspNetCore.Mvc;

namespace BusinessIntelligence.Api
{
    /// <summary>
    /// 系统控制器基类
    /// </summary>
    [ApiController]
    [Route("api/bi/[controller]")]
    public class BaseBIController : ControllerBase
    {
       
    }
}
