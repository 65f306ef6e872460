/*
 * Declares an empty controller routed at SwaggerExcelApi; it has no actions.
 */
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Geral
{
    [Route("SwaggerExcelApi")]
    [ApiController]
    public class DocumentacaoSwaggerController : ControllerBase
    {
    }
}
